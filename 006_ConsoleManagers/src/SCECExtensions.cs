/// <summary>
/// Declares activation argument types and a static XboxOnePLM class whose queries return fixed
/// values: not constrained, Launch, Running and Full availability. Its suspend-ready and activation
/// methods do nothing, and its delegate fields are never raised in this code.
/// </summary>
public class ActivatedEventArgs 
{
	public XboxOneActivationKind Kind { get; set; }

	public XboxOneApplicationExecutionState PreviousExecutionState { get; set; }
}



/// <summary>
/// Adds the URI of a protocol activation to the base activation data.
/// </summary>
public class ProtocolActivatedEventArgs: ActivatedEventArgs
{
	public System.Uri URI { get; set; }
}

public static class XboxOnePLM
{
	public delegate void SuspendingEvent();

	public delegate void ResumingEvent(double secondsSuspended);

	public delegate void ActivationEvent(ActivatedEventArgs args);

	public delegate void ResourceAvailabilityChangedEvent(bool amConstrained);

	public delegate void WindowActivatedChangedEvent(XboxOneCoreWindowActivationState windowActivationState);

	public delegate void GPUAvailabilityChangedEvent(XboxOneResourceAvailability availability);

	/// <summary>
	/// Public static fields, so any caller can add handlers or replace them all by assignment.
	/// </summary>
	public static SuspendingEvent OnSuspendingEvent;
	public static ResumingEvent OnResumingEvent;
	public static ActivationEvent OnActivationEvent;
	public static ResourceAvailabilityChangedEvent OnResourceAvailabilityChangedEvent;
	public static WindowActivatedChangedEvent OnWindowActivatedChangedEvent;
	public static GPUAvailabilityChangedEvent OnGPUAvailabilityChangedEvent;

	public static bool AmConstrained()
	{
		return false;
	}

	public static void AmReadyToSuspendNow()
	{
	}

	public static XboxOneActivationKind GetActivationKind()
	{
		return XboxOneActivationKind.Launch;
	}

	public static XboxOneApplicationExecutionState GetPreviousExecutionState()
	{
		return XboxOneApplicationExecutionState.Running;
	}

	public static XboxOneResourceAvailability GetResourceAvailability()
	{
		return XboxOneResourceAvailability.Full;
	}

	public static void OnActivatedImpl(int kind, int previousstate, string tileid, string uri, string arguments)
	{
	}
}
