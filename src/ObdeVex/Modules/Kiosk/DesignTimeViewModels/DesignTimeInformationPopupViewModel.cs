/*
 * Gives the information popup a long filler text of several paragraphs and a short confirm label,
 * enough text to test how the popup handles wrapping and overflow.
 */
using ObdeVex.Modules.Kiosk.ViewModels;

namespace ObdeVex.Modules.Kiosk.DesignTimeViewModels
{
    /// <summary>
    /// Derives from InformationPopupViewModel and assigns only Text and ConfirmText, so every other
    /// inherited property keeps its base default.
    /// </summary>
    public class DesignTimeInformationPopupViewModel : InformationPopupViewModel
    {
        /// <summary>
        /// Relies on the base type's parameterless constructor, which runs before these
        /// assignments.
        /// </summary>
        public DesignTimeInformationPopupViewModel()
        {
            // Five placeholder paragraphs are joined with newline characters, so the bound text
            // carries line breaks that the popup must render. Some paragraphs start with a leading
            // space, which is kept as is.
            Text =
                "Lorem ipsum dolor sit amet, consectetur adipiscing elit. Praesent nec placerat orci. Integer risus orci, iaculis quis ex vitae, molestie sagittis enim. Nullam vulputate velit non est pulvinar, eget elementum nunc rhoncus. Sed id eros vitae libero commodo porttitor sed ac libero. Fusce ultrices, odio sit amet sagittis tempor, arcu lorem feugiat ipsum, ut vulputate ligula nibh faucibus massa. Sed eget facilisis arcu. Phasellus tincidunt non felis eget pulvinar. Aliquam semper lacinia tincidunt.\n" +
                " Vivamus at tristique lectus. Sed vel ligula eros. Praesent felis lacus, ullamcorper aliquam efficitur id, vestibulum at odio. Cras non molestie orci, id efficitur felis. Vivamus scelerisque aliquam mauris vel vehicula. Mauris quis nunc at orci lobortis condimentum.Praesent ut felis vitae justo consequat congue vitae ac nisl.\n" +
                " Sed ut bibendum sem. Vestibulum non odio laoreet ligula tincidunt convallis at ut nulla. In vel purus fringilla, eleifend arcu et, malesuada neque.Aenean rhoncus tellus dolor. Maecenas et accumsan mauris, at tempus libero. Suspendisse a pellentesque tortor, vel fermentum nunc. Phasellus eget lobortis eros, ut molestie turpis. Phasellus vel viverra ipsum.\n" +
                "Nam malesuada enim sed ex consectetur pharetra.Morbi viverra dolor eu nunc posuere, sed tincidunt ligula dictum.Donec vel diam vitae orci lobortis tristique.Pellentesque ut molestie tortor. Morbi augue dolor, pretium quis feugiat eget, varius ut elit. Morbi ut justo ut arcu tristique lacinia.Sed tincidunt a tortor a blandit. Fusce venenatis, nibh eu vestibulum vulputate, velit ex pulvinar mauris, vel fermentum nisl metus nec nunc.Vestibulum posuere venenatis viverra. Pellentesque eu malesuada enim. Proin commodo non mauris a efficitur.\n" +
                "Sed cursus bibendum turpis a molestie. Nulla tempor elit eget ante congue ultricies.Praesent venenatis cursus velit, sit amet efficitur augue.Sed ut lacinia urna. Vivamus quam augue, lacinia id facilisis euismod, porta non lacus. Suspendisse potenti. Nullam tincidunt maximus urna, ut porta velit sollicitudin vitae.";
            // The short confirm label sits against the long body text, so both extremes appear in
            // one preview.
            ConfirmText = "Ok";
        }
    }
}
