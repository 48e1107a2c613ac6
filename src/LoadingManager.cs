/*
 * Runs a loading screen. Start frees unused assets, and the first Update starts an async load of
 * Current.GoingSceneName with activation held back. Later frames fill the bar toward the load
 * progress, and the scene may activate once the fill reaches 1.
 */
using System;
using BrileVel.Configuration;
using UnityEngine;

public class LoadingManager : MonoBehaviour {
    public UITexture go_ProgressBar;
    private AsyncOperation async;
    private Texture Spinner;
    private float toProcess;
    private float _nowprocess;
    private bool mChangeLevel = true;
    private void Start() {
        Resources.UnloadUnusedAssets();
        GC.Collect();
        mChangeLevel = true;
    }
    private void Update() {
        if (mChangeLevel) {
            LoadUserDefTargetsScene();
            mChangeLevel = false;
        }
        if (async == null) {
            return;
        }
        // Progress stalls at 0.9 while activation is held, so 0.9 is treated as done.
        if (async.progress < 0.9f) {
            toProcess = async.progress;
        } else {
            toProcess = 1f;
        }
        if (_nowprocess < toProcess) {
            _nowprocess += 0.01f;
        }
        go_ProgressBar.fillAmount = _nowprocess;
        if (_nowprocess >= 1) {
            async.allowSceneActivation = true;
        }
    }
    private void LoadUserDefTargetsScene() {
        async = Application.LoadLevelAsync(Current.GoingSceneName);
        async.allowSceneActivation = false;
    }
}
