/*
 * Shows a secure card chosen by the id in the query string. The slider selects one of its 35
 * slots, and each value is shown as two digit pairs. The app bar button pins a start tile for the
 * card. The tile opens PasswordPage instead of this page when the card has a password.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using Microsoft.Phone.Controls;
using Microsoft.Phone.Shell;

namespace SecurityCard
{
    public partial class ViewSecurePage : PhoneApplicationPage
    {
        //--------------------------------------------------
        private SecureCardData cd;
        //--------------------------------------------------
        public ViewSecurePage()
        {
            InitializeComponent();
        }
        //--------------------------------------------------
        private void sldNumber_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            // The slider can change before Loaded has found the card.
            if (cd == null) return;

            txbNumber.Text = string.Format("{0:00}", (int)sldNumber.Value);
            // The "00 00" format pads to four digits and splits them into pairs: 1234 shows as "12
            // 34" and 7 as "00 07".
            txbCode.Text = string.Format("{0:00 00}", cd.Data[(int)sldNumber.Value - 1]);
        }
        //--------------------------------------------------
        private void PhoneApplicationPage_Loaded(object sender, RoutedEventArgs e)
        {
            if (DataManager.CardDatas.Count == 0)
            {
                try
                {
                    // Needed when the page is opened straight from a tile; on failure cd stays
                    // null and the not-found path runs.
                    DataManager.LoadFrom();
                }
                catch
                {
                }
            }
            
            int id = Convert.ToInt32(NavigationContext.QueryString["id"]);
            var set = from d in DataManager.CardDatas where d.ID == id select d;
            // Each match is cast to SecureCardData, so the id is expected to belong to a secure
            // card.
            foreach (SecureCardData d in set) cd = d;

            if (cd == null)
            {
                MessageBox.Show("지정한 카드 정보가 없습니다!", "카드 보관함", MessageBoxButton.OK);
                NavigationService.GoBack();
                return;
            }

            PageTitle.Text = cd.Name;
            txbCardNo.Text = cd.Code;
            // Shows slot 1 at first.
            txbCode.Text = string.Format("{0:00 00}", cd.Data[0]);
        }
        //--------------------------------------------------
        private void ApplicationBarIconButton_Click(object sender, EventArgs e)
        {
            var tileData = new StandardTileData()
            {
                Title = cd.Name,
                BackgroundImage = new Uri("/Images/appbar.secure.rest.png", UriKind.Relative),
                BackBackgroundImage = new Uri("/Background.png", UriKind.Relative),
                BackContent = cd.Name,
                BackTitle = "카드 보관함"
            };

            // A card with a password gets a tile that opens PasswordPage, so pinning doesn't skip
            // the password check.
            if (cd.Password == "")
                ShellTile.Create(new Uri("/ViewSecurePage.xaml?id=" + cd.ID.ToString(), UriKind.Relative), tileData);
            else
                ShellTile.Create(new Uri("/PasswordPage.xaml?id=" + cd.ID.ToString(), UriKind.Relative), tileData);
        }
    }
    //--------------------------------------------------
}
