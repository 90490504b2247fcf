/*
 * Sets up a picture slide with a sample header, a button label, an embedded image, multi-line text
 * and a fixed picture layout.
 */
using System;
using System.Windows.Media.Imaging;

using ObdeVex.Kiosk.Model.PropertiesNames;
using ObdeVex.Modules.Kiosk.ViewModels;

namespace ObdeVex.Modules.Kiosk.DesignTimeViewModels
{
    internal class DesignTimePictureViewModel : PictureViewModel
    {
       
        public DesignTimePictureViewModel() : base()
        {
            ButtonForwardText = "Click";
            // The image is loaded from the Kiosk assembly resources through an absolute pack URI.
            MainPicture = new BitmapImage(new Uri(@"pack://application:,,,/ObdeVex.Modules.Kiosk;component/Resources/arso.png", UriKind.Absolute));
            HeaderViewModel = new DesignTimeHeaderViewModel();
            // The verbatim string keeps its line breaks and blank lines, so the text shows
            // multi-line layout.
            MainText = @"obdeVex Package
Includes:

obdeVex
obdeVex Audiometry
obdeVex Tympanometry
Noah Integration (Audiometry and Tympanometry)
OtoAccess Integration (Audiometry and Tympanometry)
Build Status
Features
Instructions
Changelog
2021-02-18
obdeVex 1.2.2 Released

Key changes:

Otosure and PC850 compatibility
Session comment section
Option to edit and copy uploaded tests.";
            // Places the picture ahead of the text.
            PicturePostitionOption = PicturePositionOptions.BeforeText;
            PictureHeight = 400;
            PictureWidth = 400;

        }
    }
}
