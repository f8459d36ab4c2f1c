/*
 * Login window whose click handler shows a warning box when the username or password is empty or
 * only whitespace; a DataBase instance is created along with the window.
 */
using System.Windows;
using file_finder__test.DataBaseModules;

namespace ShadowStream
{
    public partial class LogIn : Window
    {
        private DataBase dataBase = new DataBase();

        private void LogIn_Click(object sender, RoutedEventArgs e)
        {
            
            if (!string.IsNullOrWhiteSpace(UsernameBox.Text) && !string.IsNullOrWhiteSpace(PasswordBox.Password))
            {

            }
            else
            {
                MessageBox.Show("Please enter username and password.", "Login Failed", MessageBoxButton.OK, MessageBoxImage.Warning);
            }
        }
    }
}
