/*
 * Runs the startup sequence: it initializes the play-games, sound and web managers, then asks the
 * server for its info and, if that succeeds, for a version string. The client version is compared
 * with it, and the result either shows a popup or starts loading. Loading initializes user data,
 * waits for it, then loads scene 1 in the background while driving the progress bar. Each event
 * handler unsubscribes itself first, so it runs once per request.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using LitJson;
using UnityEngine.Advertisements;

public class StartManager : MonoBehaviour
{
    public UIProgressBar progress;
    public GameObject loading;

    void Start()
    {
		SingletonMono<GPGSManager>.Instance.Init();
		SoundManager.instance.SetSoundList();

        SingletonMono<WWWManager>.Instance.GetServerInfo();
        WWWManager.getServerInfoEventHandler += OnGetServerInfoEvent;
    }

    void Update()
    {
    }

    void OnGetServerInfoEvent(bool isOk, SystemPopupType pt = SystemPopupType.ConnectError, string description = "")
    {
        // Removing the handler first keeps a later server-info event from starting a second
        // version request.
        WWWManager.getServerInfoEventHandler -= OnGetServerInfoEvent;

        if (isOk)
        {
            GetVersion();
        }
        else
        {
            Util.ShowPopup(pt, description);
        }
    }

    void GetVersion()
    {
        SingletonMono<WWWManager>.Instance.GetVersion();
        WWWManager.getVersionEvent += OnGetVersionEvent;
    }

    void OnGetVersionEvent(string version)
    {
        WWWManager.getVersionEvent -= OnGetVersionEvent;

        VersionCompareResultType result = Global.CLIENT_VERSION.CompareVersion(version);

        switch (result)
        {
            case VersionCompareResultType.Error:
                Util.ShowPopup(SystemPopupType.ConnectError, string.Empty);
                break;
            case VersionCompareResultType.Ok:
                Loading();
                break;
            case VersionCompareResultType.HaveToDownload:
                Util.ShowPopup(SystemPopupType.HaveToDownload, string.Empty);
                break;
            case VersionCompareResultType.ShallYouDownload:
                // The handler is attached before the popup opens, so closing this
                // optional-download popup still continues into loading.
                PopupSystem.closePopupEvent += OnClosePopupEvent;
                Util.ShowPopup(SystemPopupType.ShallYouDownload, string.Empty);
                break;
        }
    }

    void OnClosePopupEvent()
    {
        PopupSystem.closePopupEvent -= OnClosePopupEvent;

        Loading();
    }

    public void Loading()
    {
        StartCoroutine(coLoading());
    }

    IEnumerator coLoading()
    {
        yield return new WaitForSeconds(2);
		Singleton<DataManager>.Instance.Init();

		// Polls once per frame until the user data reports it has finished loading.
		while (!Singleton<DataManager>.Instance.userData.loadComplete)
		{
			yield return null;
		}

		if (Singleton<DataManager>.Instance.userData.loadComplete)
		{
			AsyncOperation op = Application.LoadLevelAsync(1);
			// Holding activation keeps the new scene hidden until the progress bar has been
			// filled.
			op.allowSceneActivation = false;

			// With activation held, the async load's progress stops at 0.9, so this loop ends
			// there.
			while (op.progress < 0.9f)
			{
				progress.value = op.progress;

				yield return null;
			}

			if (SystemInfo.deviceType != DeviceType.Desktop)
			{
				float sumTime = 0;
				float delay = 3;
				while (sumTime < delay)
				{
					// This fills the last tenth over three seconds. For example, sumTime 1.5 gives
					// 0.9 + 0.5 × 0.1 = 0.95.
					progress.value = 0.9f + (sumTime / delay) * 0.1f;

					sumTime += Time.deltaTime;

					yield return null;
				}
			}

			// Lets Unity switch to the loaded scene.
			op.allowSceneActivation = true;
		}
    }
}
