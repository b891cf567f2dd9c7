/*
 * On entering its state, this PlayMaker action passes the configured signal name to the shared
 * fish signal instance.
 */
using HutongGames.PlayMaker;
using TooltipAttribute = HutongGames.PlayMaker.TooltipAttribute;

namespace HutongGames.PlayMaker.Actions
{
    [ActionCategory("UnoFishing")]
    [Tooltip("Emit a signal to the Fish Signal Manager.")]

    public class EmitFishSignal : FsmStateAction
    {
        public FsmString SignalName;

        public override void OnEnter()
        {
            Uno.FishSignal.Instance.EmitSignal(SignalName.Value);
            // Finishing inside OnEnter ends the action on entry, so it never runs per-frame.
            Finish();
        }
    }
}
