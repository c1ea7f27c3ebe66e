using strange.extensions.signal.impl;

namespace net.nortaren.infinitestairs.gamesignal
{
    public class RewardBaseVideoCompletedSignal : Signal
    {
    }
}
