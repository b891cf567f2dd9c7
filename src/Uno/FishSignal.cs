namespace Uno
{
// Class is the fishing game's own signal manager, apart from the global one
    public class FishSignal : SignalManager
    {
        public new static FishSignal Instance { get; } = new FishSignal();
    }
} // end of namespace Uno
