// Stand-in for the gameplay video sharing service: recording is available and keeps its state,
// the share view is written to the log, and nothing is uploaded unless a test says so.
using System;
using UnityEngine;

public class KamcordAdaptor
{
    static KamcordAdaptor sharedAdaptor;

    public static KamcordAdaptor SharedAdaptor
    {
        get { return sharedAdaptor ?? (sharedAdaptor = new KamcordAdaptor()); }
    }

    public static bool SharedAdaptorCreated
    {
        get { return sharedAdaptor != null; }
    }

    public event Action<string, string, bool> VideoSharedTo;
    public event Action<string, bool> VideoFinishedUploading;
    public event Action KamcordViewDidDisappear;

    public bool RecordingEnabled { get { return true; } }

    public bool IsRecording { get; private set; }

    public bool IsPaused { get; private set; }

    public RecorderMetadata LastMetadata { get; private set; }

    public void StartRecording()
    {
        IsRecording = true;
        IsPaused = false;
    }

    public void Pause()
    {
        IsPaused = IsRecording;
    }

    public void Resume()
    {
        IsPaused = false;
    }

    public void StopRecording(RecorderMetadata metadata)
    {
        if (IsRecording && metadata != null)
        {
            LastMetadata = metadata;
        }
        IsRecording = false;
        IsPaused = false;
    }

    public void ShowView()
    {
        Debug.Log("Video sharing: view shown" + (LastMetadata == null ? string.Empty : " for " + LastMetadata.ScenarioTitle + ", " + LastMetadata.Score + " points"));
    }

    /// <summary>For tests: the view reports a share, an upload, and closing.</summary>
    public void ReportShare(string videoId, string network, bool success)
    {
        EventUtilities.NotifyAction(VideoSharedTo, videoId, network, success);
        EventUtilities.NotifyAction(VideoFinishedUploading, videoId, success);
        EventUtilities.NotifyAction(KamcordViewDidDisappear);
    }
}
