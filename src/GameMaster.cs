/*
 * Keeps one instance that persists across scene loads and exposes its sound and music controllers
 * through the static Instance; any later copy destroys its own game object.
 */
using net.nortaren.infinitestairs.controller.music;
using net.nortaren.infinitestairs.controller.sound;
using UnityEngine;
using strange.extensions.mediation.impl;

public class GameMaster : View
{
    public static GameMaster Instance;
    public SoundController SoundController;
    public MusicController MusicController;

    protected override void Awake()
    {
        if (Instance == null)
        {
            Instance = this;
        }
        else if (Instance != this)
        {
            Destroy(gameObject);
        }

        DontDestroyOnLoad(gameObject);
    }
}
