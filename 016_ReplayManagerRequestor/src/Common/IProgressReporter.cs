/*
 * Defines how a long-running operation publishes its title, owning backup set and restore point,
 * queue position, step counter and final outcome. Callers advance steps with IncrementProgress and
 * finish with ProcessComplete or ProcessFailed.
 */
using System;
using ReplayManagerAPI;

namespace ReplayManagerRequestor.Common
{
    public interface IProgressReporter
    {
        string TaskTitle { get; set; }
        string TaskSubtitle { get; set; }
        string Extension { get; set; }
        Guid BackupSetId { get; set; }
        Guid RestorePointId { get; set; }
        bool LocksVSS { get; set; }
        ProcessQueueType ParentQueue { get; }
        int QueueOrder { get; }
        string ProgressText { get; set; }
        int ProgressStepTotal { get; set; }
        int CurrentStep { get; }
        string FailureReason { get; set; }

        void IncrementProgress();
        void IncrementProgress(string newText);

        void ProcessComplete();
        void ProcessFailed(string failureMessage);
    }
}
