// Stand-in for the PlayMaker state machine library (HutongGames.PlayMaker): an action and a string
// variable. The state machine that enters a state and calls OnEnter is the host's part.
using System;

namespace HutongGames.PlayMaker
{
    public abstract class FsmStateAction
    {
        public bool Finished { get; private set; }
        public virtual void OnEnter() { }
        public void Finish() => Finished = true;
    }

    public class FsmString
    {
        public string Value { get; set; }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ActionCategoryAttribute : Attribute { public ActionCategoryAttribute(string category) { } }

    public sealed class TooltipAttribute : Attribute { public TooltipAttribute(string text) { } }
}
