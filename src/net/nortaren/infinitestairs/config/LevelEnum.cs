namespace net.nortaren.infinitestairs.config
{
    public enum LevelEnum
    {
        Start,
        Easy
    }
}
