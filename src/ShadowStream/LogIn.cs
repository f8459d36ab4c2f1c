/*
 * Login window: shows one card per saved profile with its picture and a named button, and opens
 * the main window when a profile is picked or a new one is created. A new profile takes its
 * picture from the entered file path; when the name is blank or the file cannot be loaded, a
 * picture is generated from the name instead. The profile is saved before the main window opens.
 */
using System;
using System.Drawing;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Imaging;

namespace ShadowStream;

public partial class LogIn : Window
{
    public LogIn()
    {
        InitializeComponent();
        LoadProfileList();
        this.WindowState = WindowState.Maximized;
    }

    /// <summary>
    /// Rebuilds the list from scratch, with a heading first and then a card per saved profile in
    /// the order they are returned.
    /// </summary>
    private void LoadProfileList()
    {
        profileListPanel.Children.Clear();

        profileListPanel.Children.Add(new TextBlock 
        { 
            Text = "Choose a profile:", 
            FontSize = 16, 
            Margin = new Thickness(5) 
        });

        var profiles = ModuleManager.Modules.ProfileManager.LoadProfiles();

        foreach (var profile in profiles)
        {
            // Card container
            var card = new StackPanel
            {
                Orientation = System.Windows.Controls.Orientation.Vertical,
                Margin = new Thickness(5),
                Width = 120,
                Height = 120,
                Background = System.Windows.Media.Brushes.DimGray, // optional background
            };

            // Image
            var image = new System.Windows.Controls.Image
            {
                Width = 60,
                Height = 60,
                Margin = new Thickness(0, 0, 0, 5),
                Stretch = System.Windows.Media.Stretch.Uniform
            };

            image.Source = profile.ProfilePicture;

            // Button
            var button = new System.Windows.Controls.Button 
            { 
                Content = profile.Name, 
                Tag = profile,
                Height = 40,
                Margin = new Thickness(0, 5, 0, 0)
            };

            button.Click += ProfileButton_Click;

            // Add both to card
            card.Children.Add(image);
            card.Children.Add(button);

            // Add card to main panel
            profileListPanel.Children.Add(card);
        }
    }

    private void ProfileButton_Click(object sender, RoutedEventArgs e)
    {
        // Any button whose Tag is a UserProfile opens a new main window; this window closes before
        // the new one is shown.
        if (sender is System.Windows.Controls.Button button && button.Tag is ModuleManager.Modules.ProfileManager.UserProfile profile)
        {
            ModuleManager.MainWindow main = new ModuleManager.MainWindow();
            this.Close();
            main.Show();
        }
    }

    private void CreateProfile(object sender, RoutedEventArgs e)
    {
        string? name = NewProfileName.Text;
        System.Drawing.Bitmap newProfilePic;
        System.Windows.Media.Imaging.BitmapImage bitmapImage;

        try
        {
            // A blank name throws on purpose, so it goes through the same catch as a picture path
            // that cannot be loaded, and the generated picture is used in both cases.
            if (!string.IsNullOrWhiteSpace(NewProfileName.Text))
            {
                newProfilePic = new System.Drawing.Bitmap(NewProfilePath.Text);
                bitmapImage = ShadowStream.Modules.BitmapConversions.BitmapToBitmapImage(newProfilePic);
            }
            else
            {
                throw new Exception("the name is empty");
            }
        }
        catch
        {
            newProfilePic = new ShadowStream.Modules.GrafikModules.GenerateImage().Generate(name);
            bitmapImage = ShadowStream.Modules.BitmapConversions.BitmapToBitmapImage(newProfilePic);
        }
        // BitmapImage holds its own copy of the picture, so the bitmap and its file are released.
        newProfilePic.Dispose();

        // The profile is saved with the name exactly as typed, even when it is blank.
        ModuleManager.Modules.ProfileManager.SaveUserProfile(new ModuleManager.Modules.ProfileManager.UserProfile(name, bitmapImage));

        ModuleManager.MainWindow main = new ModuleManager.MainWindow();
        main.Show();
        this.Close();
    }
}
