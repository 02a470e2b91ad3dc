/*
 * Asks for a card's password before opening it. The card is found by the id in the query string.
 * On a match it opens the secure or credit view page for that card. On a mismatch it shows a
 * message and goes back.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using Microsoft.Phone.Controls;

namespace SecurityCard
{
    public partial class PasswordPage : PhoneApplicationPage
    {
        //--------------------------------------------------
        private CardData cd;
        //--------------------------------------------------
        public PasswordPage()
        {
            InitializeComponent();
        }
        //--------------------------------------------------
        private void PhoneApplicationPage_Loaded(object sender, RoutedEventArgs e)
        {
            // The page can be opened from a start tile with nothing in memory, so the cards are
            // loaded first. Load errors are swallowed, and the card then stays unfound.
            if (DataManager.CardDatas.Count == 0)
            {
                try
                {
                    DataManager.LoadFrom();
                }
                catch
                {
                }
            }
            
            // Loaded can fire again when this page is revisited with the box still filled; in that
            // case it goes back rather than prompting again.
            if (pwPassword.Password != "")
            {
                NavigationService.GoBack();
                return;
            }
            
            int id = Convert.ToInt32(NavigationContext.QueryString["id"]);
            var set = from d in DataManager.CardDatas where d.ID == id select d;
            // The last card with a matching id wins; cd stays null if none matches.
            foreach (var d in set) cd = d;

            if (cd == null)
            {
                MessageBox.Show("지정한 카드 정보가 없습니다!", "카드 보관함", MessageBoxButton.OK);
                NavigationService.GoBack();
            }
        }

        //--------------------------------------------------
        private void ApplicationBarIconButton_Click(object sender, EventArgs e)
        {
            // Exact string comparison against the stored password.
            if (cd.Password == pwPassword.Password)
            {
                if (cd is SecureCardData)
                    NavigationService.Navigate(new Uri("/ViewSecurePage.xaml?id=" + cd.ID.ToString(), UriKind.Relative));
                else
                    NavigationService.Navigate(new Uri("/ViewCreditPage.xaml?id=" + cd.ID.ToString(), UriKind.Relative));
            }
            else
            {
                MessageBox.Show("패스워드를 틀렸습니다.", "카드 보관함", MessageBoxButton.OK);
                NavigationService.GoBack();
            }
        }

        //--------------------------------------------------
    }
}
