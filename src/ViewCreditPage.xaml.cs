/*
 * Shows one credit card chosen by the "id" query parameter and lets the user pin it as a start
 * tile. On load it fills the shared list from storage when nothing is loaded yet, as when the page
 * is opened straight from a tile.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Navigation;
using Microsoft.Phone.Controls;
using Microsoft.Phone.Shell;
using System.IO.IsolatedStorage;
using System.IO;

namespace SecurityCard
{
    public partial class ViewCreditPage : PhoneApplicationPage
    {
        public ViewCreditPage()
        {
            InitializeComponent();
        }

        private CreditCardData cd;

        private void PhoneApplicationPage_Loaded(object sender, RoutedEventArgs e)
        {
            if (DataManager.CardDatas.Count == 0)
            {
                try
                {
                    // A missing or unreadable file is ignored; the list stays empty and the card
                    // then counts as not found.
                    DataManager.LoadFrom();
                }
                catch { }
            }

            int id = Convert.ToInt32( NavigationContext.QueryString["id"]);
            // If several cards share the ID, the last one wins; the match is cast to
            // CreditCardData.
            foreach (var c in DataManager.CardDatas.Where(d => d.ID == id))
            {
                cd = (CreditCardData)c;
            }
            if (cd == null)
            {
                MessageBox.Show("지정한 카드 정보가 없습니다!", "카드 보관함", MessageBoxButton.OK);
                NavigationService.GoBack();
                return;
            }
            PageTitle.Text = cd.Name;
            txbNumber1.Text = string.Format("{0:0000}", cd.Data[0]);
            txbNumber2.Text = string.Format("{0:0000}", cd.Data[1]);
            txbNumber3.Text = string.Format("{0:0000}", cd.Data[2]);
            txbNumber4.Text = string.Format("{0:0000}", cd.Data[3]);
            // The year is shown as stored; the month is padded to two digits, so 5 shows "05".
            txbExpiryYear.Text = string.Format("{0}", cd.Data[4]);
            txbExpiryMonth.Text = string.Format("{0:00}", cd.Data[5]);
            txbCode.Text = cd.Code;
        }

        private void ApplicationBarIconButton_Click(object sender, EventArgs e)
        {
            StandardTileData data = new StandardTileData();
            data.Title = cd.Name;
            data.BackgroundImage = new Uri("/Images/appbar.credit.rest.png", UriKind.Relative);
            data.BackBackgroundImage = new Uri("/Background.png", UriKind.Relative);
            data.BackContent = cd.Name;
            data.BackTitle = "카드 보관함";
            // A card without a password gets a tile that opens this page directly; otherwise the
            // tile opens the password page with the same id.
            if (cd.Password == "")
            {
                ShellTile.Create(
                    new Uri("/ViewCreditPage.xaml?id=" + cd.ID.ToString(),
                    UriKind.Relative), data);
            }
            else
            {
                // 암호 페이지로 전송
                ShellTile.Create(
                    new Uri("/PasswordPage.xaml?id=" + cd.ID.ToString(),
                    UriKind.Relative), data);
            }
        }
    }
}
