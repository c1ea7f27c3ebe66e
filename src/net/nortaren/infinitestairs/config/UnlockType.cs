namespace net.nortaren.infinitestairs.config
{
    public enum UnlockType
    {
        Day,
        Coin
    }
}
