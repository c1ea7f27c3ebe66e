using net.nortaren.infinitestairs.config;
using strange.extensions.context.impl;

/// <summary>
/// The scene's context view: starts the game's context and holds the level and character configs.
/// </summary>
public class GameRoot : ContextView
{
    public static GameRoot Instance;

    public LevelConfig LevelConfig;
    public CharacterConfig CharacterConfig;

    private void Awake()
    {
        Instance = this;
        context = new GameContext(this);
    }
}
