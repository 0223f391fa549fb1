/// <summary>
/// Integer-backed enums for audio engine settings: monitor error levels, positioning, panning,
/// plugin kinds, bank preparation, RTPC query scope and channel ordering.
/// </summary>
public enum AkMonitorErrorLevel
{
	ErrorLevel_Message = 1,
	ErrorLevel_Error,
	/// <summary>
	/// Bitwise OR of 1 and 2 gives 3, so this value stands for both error levels together.
	/// </summary>
	ErrorLevel_All = ErrorLevel_Message | ErrorLevel_Error
}

public enum AkMultiPositionType
{
	MultiPositionType_SingleSource = 0,
	MultiPositionType_MultiSources,
	MultiPositionType_MultiDirections
}

public enum AkPanningRule
{
	AkPanningRule_Speakers = 0,
	AkPanningRule_Headphones
}

public enum AkPluginType
{
	AkPluginTypeNone = 0,
	AkPluginTypeCodec = 1,
	AkPluginTypeSource = 2,
	AkPluginTypeEffect = 3,

	AkPluginTypeMixer = 6,
	AkPluginTypeSink = 7,
	AkPluginTypeGlobalExtension = 8,
	
	/// <summary>
	/// Covers the low four bits, so ANDing any type above with 0x0F leaves it unchanged; for
	/// example, Sink 7 gives 7.
	/// </summary>
	AkPluginTypeMask = 0x0F
}

public enum AkPreparationType
{
	Preparation_Load=0,
	Preparation_Unload,
	Preparation_LoadAndDecode
}

public enum AkQueryRTPCValue
{
	RTPCValue_Default = 0,
	RTPCValue_Global,
	RTPCValue_GameObject,
	RTPCValue_PlayingID,
	RTPCValue_Unavailable
}

public enum AkSourceChannelOrdering
{
	SourceChannelOrdering_Standard = 0,
	SourceChannelOrdering_Film,
	SourceChannelOrdering_FuMa
}

public enum AkSpeakerPanningType
{
	AK_DirectSpeakerAssignment = 0,
	AK_BalanceFadeHeight = 1
}
