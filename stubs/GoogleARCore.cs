// Stand-in for ARCore on the phone: the answers to the availability check (ARCORE_AVAILABILITY)
// and the installation request (ARCORE_INSTALLATION) come from settings. The camera sees one floor
// plane 1.5 m below it and looks level.
using System;
using UnityEngine;

namespace GoogleARCore
{
    public enum ApkAvailabilityStatus { UnknownChecking, UnknownError, UnknownTimedOut, UnsupportedDeviceNotCapable, SupportedApkTooOld, SupportedInstalled, SupportedNotInstalled }

    public enum ApkInstallationStatus { Uninitialized, Error, ErrorDeviceNotCompatible, ErrorAndroidVersionNotSupported, ErrorUserDeclined, Success }

    public class AsyncTask<T>
    {
        internal AsyncTask(T result) { Result = result; }

        public T Result { get; }

        // The answer is there at once.
        public CustomYieldInstruction WaitForCompletion() => new Done();

        class Done : CustomYieldInstruction
        {
            public override bool keepWaiting => false;
        }
    }

    public static class Session
    {
        public static AsyncTask<ApkAvailabilityStatus> CheckApkAvailability() => new AsyncTask<ApkAvailabilityStatus>(Settings.Get("ARCORE_AVAILABILITY", ApkAvailabilityStatus.SupportedInstalled));

        public static AsyncTask<ApkInstallationStatus> RequestApkInstallation(bool userRequested) => new AsyncTask<ApkInstallationStatus>(Settings.Get("ARCORE_INSTALLATION", ApkInstallationStatus.Success));
    }

    [Flags]
    public enum TrackableHitFlags { PlaneWithinPolygon = 1 }

    public struct TrackableHit
    {
        public Pose Pose;
    }

    public static class Frame
    {
        const float CameraHeight = 1.5f;
        const float FieldOfView = MathF.PI / 3;

        // A touch below the middle of the screen meets the floor where its ray does (the floor is
        // at y 0, the camera looks along z); one above it looks at the sky and hits nothing.
        public static bool Raycast(float x, float y, TrackableHitFlags filter, out TrackableHit hitResult)
        {
            float focal = Screen.height / 2f / MathF.Tan(FieldOfView / 2);
            float down = (Screen.height / 2f - y) / focal;
            float right = (x - Screen.width / 2f) / focal;
            hitResult = new TrackableHit();
            if (down <= 0)
            {
                return false;
            }
            float distance = CameraHeight / down;
            hitResult.Pose.position = new Vector3(right * distance, 0, distance);
            return true;
        }
    }
}
