/*
 * Describes a long-running operation that reports progress as current and total steps with titles,
 * raises events as it advances and ends, and can be started and awaited.
 */
using System;
namespace ReplayManagerExplorer.Common.Processes
{
	public interface IProgressiveOperation
	{
		event EventHandler OperationProgress;
		event EventHandler<ProcessEndEventArgs> OperationEnd;

		OperationState State { get; }
		string MainTitle { get; set; }
		string SubTitle { get; set; }
		string ServerHostName { get; }
		int CurrentStep { get; }
		int TotalSteps { get; }
		DateTime? TimeCreated { get; }
		DateTime? TimeComplete { get; }
		string GetResult();
		bool WaitForCompletion();
		bool IsBackground { get; set; }
		bool BeginProcess();
	}
}
