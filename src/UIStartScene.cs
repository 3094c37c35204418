/*
 * Checks, when asked, whether the device can run ARCore and picks the scene to load. StartTest
 * begins CheckCompatibility, which waits for ARCore's availability check and writes the result to
 * ResultText. A supported, installed device goes straight to HelloAR, an incapable one falls back
 * to SceneGyro after five seconds, and a missing or outdated install starts CheckReauest. That
 * coroutine asks ARCore to install, writes the outcome to ReauestText and loads HelloAR only on
 * success.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using GoogleARCore;

public class UIStartScene : MonoBehaviour {

    public Text ResultText;
    public Text ReauestText;

    // Use this for initialization
    void Start () {
        Screen.sleepTimeout = SleepTimeout.NeverSleep;
    }
	
	public void StartTest()
    {
        StartCoroutine(CheckCompatibility());
    }

    IEnumerator CheckCompatibility()
    {
        // Begin the CheckApkAvailability progress.
        AsyncTask<ApkAvailabilityStatus> checkTask = Session.CheckApkAvailability();
        // Yielding on WaitForCompletion suspends the coroutine until the check's Result is ready.
        yield return checkTask.WaitForCompletion();

        // Check availability status.
        ApkAvailabilityStatus availabilityStatus = checkTask.Result;
        switch (availabilityStatus)
        {  
            // The Unknown statuses only show text; no scene loads and nothing retries here.
            case ApkAvailabilityStatus.UnknownChecking:
                ResultText.text = "Unknown Checking";
                break;
            case ApkAvailabilityStatus.UnknownError:
                ResultText.text = "Unknown Error";
                break;
            case ApkAvailabilityStatus.UnknownTimedOut:
                ResultText.text = "Unknown Timed out";
                break;
            case ApkAvailabilityStatus.UnsupportedDeviceNotCapable:
                {
                    ResultText.text = "Unsupported Device Not Capable";
                    // Invoke finds the method by name, so renaming LoadScene breaks this five
                    // second fallback to SceneGyro.
                    Invoke("LoadScene",5f);
                }
                break;
            case ApkAvailabilityStatus.SupportedApkTooOld:
                ResultText.text = "Supported apk too old";
                StartCoroutine(CheckReauest());
                break;
            case ApkAvailabilityStatus.SupportedInstalled:
                {
                    ResultText.text = "Supported and installed";
                    //不需要检测install状态，直接加载AR场景
                    SceneManager.LoadScene("HelloAR");
                }
                break;
            case ApkAvailabilityStatus.SupportedNotInstalled:
                ResultText.text = "Supported, not installed, requesting installation";
                StartCoroutine(CheckReauest());
                break;
        }
    }

    IEnumerator CheckReauest()
    {
        // This overwrites the availability text written by CheckCompatibility.
        ResultText.text = "RequestApkInstallation";
        AsyncTask<ApkInstallationStatus> requestTask = Session.RequestApkInstallation(false);
        yield return requestTask.WaitForCompletion();

        // Check installation status.
        ApkInstallationStatus installationStatus = requestTask.Result;
        switch (installationStatus)
        {
            // Every status except Success only shows text and leaves the player in this scene.
            case ApkInstallationStatus.Uninitialized:
                ReauestText.text = "ApkInstallationStatus.Uninitialized";
                break;
            case ApkInstallationStatus.Error:
                ReauestText.text = "ApkInstallationStatus.Error";
                break;
            case ApkInstallationStatus.ErrorDeviceNotCompatible:
                ReauestText.text = "ErrorDeviceNotCompatible";
                break;
            case ApkInstallationStatus.ErrorAndroidVersionNotSupported:
                ReauestText.text = "ErrorAndroidVersionNotSupported";
                break;
            case ApkInstallationStatus.ErrorUserDeclined:
                ReauestText.text = "ErrorUserDeclined";
                break;
            case ApkInstallationStatus.Success:
                ReauestText.text = "ApkInstallationStatus.Success";
                LoadArScene();
                break;
        }
    }

    public void LoadScene()
    {
        SceneManager.LoadScene("SceneGyro");
    }

    public void LoadArScene()
    {
        SceneManager.LoadScene("HelloAR");
    }
}
