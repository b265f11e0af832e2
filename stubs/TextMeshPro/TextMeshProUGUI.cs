// Stand-in for TMPro.TextMeshProUGUI (TextMesh Pro): the UI text component; holds text, font and colour like UI.Text.
namespace TMPro
{
    public class TextMeshProUGUI : TMP_Text
    {
    }
}
