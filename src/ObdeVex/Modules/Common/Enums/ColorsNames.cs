namespace ObdeVex.Modules.Common.Enums
{
    /// <summary>
    /// The color scheme names we want to use throughout the tym and aud modules
    /// </summary>
    public enum ColorsNames
    {
        /// <summary>
        /// The names are meant to match colour resource keys, so renaming one breaks the lookup.
        /// </summary>
        SecondaryTextColor,
        SecondaryColor,
        PrimaryTextColor,
        PrimaryColor,
        PaperColor,
        BodyColor,

        // The names the kiosk theme service (006) and the kiosk's template colours (011) read.
        ActionsBody,
        ActionsPaper,
        ButtonPrimary,
        ButtonPrimaryText,
        ButtonSecondary,
        ButtonSecondaryText,
        HeaderContent,
        HeaderBackground,
        BannerContent,
        BannerBackground,
        InnerSlideBackground,
        InnerSlideBorder
    }
}
