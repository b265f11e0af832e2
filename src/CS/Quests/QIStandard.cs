/*
 * Composes one quest description by joining several localized texts in order. Up to four
 * placeholders in each text are filled with localized target names coloured orange. A grey
 * completion tag is appended once the item is done.
 */
using System.Text;
using UnityEngine;

using RecipeDescriptions;

using LanleTix;

namespace CS.Quests {
  public class QIStandard : QuestItem {
    private string[] textIds;
    private string[] targetIds;

    public void Init(string[] textIds, params string[] targetIds) {
      this.textIds = textIds;
      this.targetIds = targetIds;
      Init();
    }

    protected override void ReloadDescription(string lang) {
      var sb = new StringBuilder();
      foreach (var textId in textIds) {
        var newDes = Localization.Get(textId);

        // Positional "{0}" to "{3}" markers are rewritten to "[A]" to "[D]", so texts using either
        // style are filled by the same replacements below.
        newDes = newDes.Replace("{0}", "[A]")
                       .Replace("{1}", "[B]")
                       .Replace("{2}", "[C]")
                       .Replace("{3}", "[D]");

        // A placeholder is filled only when a target exists for it. For example, with two targets,
        // "[C]" and "[D]" stay in the text as written.
        if (targetIds.Length > 0) newDes = newDes.Replace("[A]", Localization.Get(targetIds[0]).FormatColor(RecipeDescription.Colors[TextColor.Orange]));
        if (targetIds.Length > 1) newDes = newDes.Replace("[B]", Localization.Get(targetIds[1]).FormatColor(RecipeDescription.Colors[TextColor.Orange]));
        if (targetIds.Length > 2) newDes = newDes.Replace("[C]", Localization.Get(targetIds[2]).FormatColor(RecipeDescription.Colors[TextColor.Orange]));
        if (targetIds.Length > 3) newDes = newDes.Replace("[D]", Localization.Get(targetIds[3]).FormatColor(RecipeDescription.Colors[TextColor.Orange]));

        sb.Append(newDes);
      }
      var completeState = Done ? CompleteState() : string.Empty;
      sb.Append(completeState);
      var description = sb.ToString();

      base.ReloadDescription(description);
    }
  }
}
