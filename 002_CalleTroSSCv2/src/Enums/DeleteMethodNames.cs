/*
 * String keys for delete calls; both values also appear in PostMethodNames.
 */
namespace CalleTro.SSCv2.Enums;

public static class DeleteMethodNames
{
    public const string DeleteAudioLink = "AudioLinks";
    public const string DeleteMobileTerminal = "MobileTerminals";
}
