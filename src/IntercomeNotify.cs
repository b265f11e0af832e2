/*
 * Event action that shows one intercom message with a speaker, an attitude and substitution
 * strings. It is built either in code, already initialized, or from event data through Initialize.
 * Update waits until the final window is inactive, then shows the message and finishes.
 */
using UnityEngine;

public class IntercomeNotify : BaseCsimEventAction
{
    public string S_notificationID;

    public Intercom.Speaker F_speaker;

    public Intercom.Attitude F_attitude;
    public string[] S_objects;
    public IntercomeNotify(){}

    /// <summary>
    /// A null newObjs is replaced by an empty array, so S_objects is never null on this path.
    /// </summary>
    public IntercomeNotify(string notID, Intercom.Speaker speaker, Intercom.Attitude attitude, string[] newObjs = null){
        S_notificationID = notID;
        F_speaker = speaker;
        F_attitude = attitude;
        if (newObjs != null){
           S_objects = newObjs;
        }
        else
            S_objects = new string[0];
        
        initialized = true;
    }

    public override void SetData(object[] pars)
    {
        
    }
    
    public override void Initialize(CsimEventAction cEvent)
    {
        base.Initialize(cEvent);
        S_notificationID = cEvent.GetStringPropertyValue("S_notificationID");
        F_speaker = (Intercom.Speaker) cEvent.GetFloatPropertyValue("F_speaker");
        F_attitude = (Intercom.Attitude) cEvent.GetFloatPropertyValue("F_attitude");
        // The data string is split on ';', so "a;b" becomes two entries. An empty string yields
        // one empty entry, not zero.
        S_objects = cEvent.GetStringPropertyValue("S_objects").Split(';');
        initialized = true;
    }

    public override void EndAction()
    {
        GUIKitchen.Me.intercom.ShowCommunicate(new IntercomCommunicate(F_speaker, F_attitude,new IntercomAdvancedString(S_notificationID, S_objects)));
        IsFinished = true;
        base.EndAction();
    }

    public override void Update(float pTime)
    {
      if (!initialized)
          return;
      if (!IsFinished)
      {
          // While the final window is active the message is held back, and it is shown on the
          // first tick after the window closes.
          if (!GUIKitchen.Me.finalWindow.IsActive)
          {
              EndAction();
          }
      }
    }
}
