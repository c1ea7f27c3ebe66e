using strange.extensions.signal.impl;

namespace net.nortaren.infinitestairs.gamesignal
{
    /// <summary>Carries the index of the picked character.</summary>
    public class CharSelectedSignal : Signal<int>
    {
    }
}
