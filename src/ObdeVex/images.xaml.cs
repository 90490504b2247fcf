/*
 * Code-behind class for a resource dictionary; its constructor is empty.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media.Animation;

public partial class resources_images_xaml : ResourceDictionary
{
    public resources_images_xaml()
    {
    }
}
