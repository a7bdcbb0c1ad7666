/// <summary>
/// The callback tables that TJAds.Param hands to the SDK, under the name the game uses.
/// </summary>
public class CallbackInfo : VELMENEX.CallbackInfo
{
}
