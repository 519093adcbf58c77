// The keys of the values kept by Prefs; the name is the stored key.
public enum PrefsKeys
{
    ApplyPrivate,
    is_GDPR_EU_Country,
    isAgreeGDPR,
    NewUnit,
    NewSkill,
    NoticeBannerStopShowToday,
    VoiceDataDownload,
    ClientBundleVersion,
    Language,
    FirstRunApp,
    IntroMove,
    IsRateCheck,
    ReviewPopupShowCount,
    SettingBGM,
    SettingSFX,
    Vibrate,
    isFirstPlay,
}
