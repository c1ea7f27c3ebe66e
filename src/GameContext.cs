using net.nortaren.colorbynumber.admob;
using net.nortaren.infinitestairs.gamesignal;
using net.nortaren.infinitestairs.models.level;
using net.nortaren.infinitestairs.service;
using strange.extensions.context.impl;
using UnityEngine;

public class GameContext : MVCSContext
{
    public GameContext(MonoBehaviour view) : base(view)
    {
    }

    protected override void mapBindings()
    {
        injectionBinder.Bind<GameModel>().ToSingleton();
        injectionBinder.Bind<SettingsModel>().ToSingleton();
        injectionBinder.Bind<LevelModel>().ToSingleton();
        injectionBinder.Bind<TaskService>().ToSingleton();
        injectionBinder.Bind<AdmobService>().ToSingleton();
        injectionBinder.Bind<ILocalPushService>().To<LocalPushService>().ToSingleton();
        injectionBinder.Bind<CharSelectedSignal>().ToSingleton();
        injectionBinder.Bind<RewardBaseVideoCompletedSignal>().ToSingleton();
    }
}
