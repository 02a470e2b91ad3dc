/*
 * Collects a new credit card from the page's text boxes, checks it, appends it to DataManager's
 * shared list, saves, and returns to the previous page. The four number boxes pass focus forward
 * as each fills to four characters, ending at the security code box. Trial users cannot set a
 * password, and pressing Back asks for confirmation before the unsaved entry is dropped.
 */
using System;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Navigation;
using Microsoft.Phone.Controls;
using Microsoft.Phone.Marketplace;

namespace SecurityCard
{
    public partial class AddCreditPage : PhoneApplicationPage
    {
        public AddCreditPage()
        {
            InitializeComponent();
        }

        private void appAdd_Click(object sender, EventArgs e)
        {
            // Trial licences may still add cards, but only with an empty password field.
            if (new LicenseInformation().IsTrial() && pwPassword.Password.Length > 0)
            {
                MessageBox.Show("패스워드 기능은 구매 사용자만 사용할 수 있습니다.", "카드 보관함", MessageBoxButton.OK);
                return;
            }
            // Order matters: the all-digits test runs before the month is converted, and ||
            // short-circuits, so Convert.ToInt32 only sees non-empty digit text. A month of "0" or
            // "13" is rejected and "7" passes. The year needs at least two digits.
            if (txtNumber1.Text.Length < 4 || txtNumber2.Text.Length < 4 ||
                txtNumber3.Text.Length < 4 || txtNumber4.Text.Length < 4 ||
                (txtNumber1.Text + txtNumber2.Text + txtNumber3.Text + txtNumber4.Text + txtExpiryYear.Text + txtExpireMonth.Text).Any(c => c < '0' || c > '9') ||
                txtName.Text.Trim() == "" || txtExpireMonth.Text == "" || (txtExpireMonth.Text!="" && Convert.ToInt32(txtExpireMonth.Text) < 1 ||
                txtExpireMonth.Text != "" && Convert.ToInt32(txtExpireMonth.Text) > 12 || txtExpiryYear.Text.Length < 2 || 
                txtSecureCode.Text.Trim() == ""))
            {
                MessageBox.Show("작성하지 않은 항목이나 잘못된 항목이 있습니다.", "카드 보관함", MessageBoxButton.OK);
                return;
            }
            CreditCardData data = new CreditCardData();
            data.Name = txtName.Text;
            data.Code = txtSecureCode.Text;
            // Groups are stored as integers, so "0012" becomes 12 and display code pads it back to
            // four digits; slots 4 and 5 hold year and month.
            data.Data[0] = Convert.ToInt32(txtNumber1.Text);
            data.Data[1] = Convert.ToInt32(txtNumber2.Text);
            data.Data[2] = Convert.ToInt32(txtNumber3.Text);
            data.Data[3] = Convert.ToInt32(txtNumber4.Text);
            data.Data[4] = Convert.ToInt32(txtExpiryYear.Text);
            data.Data[5] = Convert.ToInt32(txtExpireMonth.Text);
            data.Password = pwPassword.Password;
            DataManager.CardDatas.Add(data);
            // Rewrites the whole stored list, not just the new card.
            DataManager.SaveTo();
            NavigationService.GoBack();
        }

        /// <summary>
        /// Moves on once four characters are present; a shorter group keeps focus.
        /// </summary>
        private void txtNumber1_TextChanged(object sender, TextChangedEventArgs e)
        {
            if(txtNumber1.Text.Length >= 4)
            {
                txtNumber2.Focus();
            }
        }

        private void txtNumber2_TextChanged(object sender, TextChangedEventArgs e)
        {
            if (txtNumber2.Text.Length >= 4)
            {
                txtNumber3.Focus();
            }
        }

        private void txtNumber3_TextChanged(object sender, TextChangedEventArgs e)
        {
            if (txtNumber3.Text.Length >= 4)
            {
                txtNumber4.Focus();
            }
        }

        private void txtNumber4_TextChanged(object sender, TextChangedEventArgs e)
        {
            if (txtNumber4.Text.Length >= 4)
            {
                txtSecureCode.Focus();
            }
        }

        private void PhoneApplicationPage_BackKeyPress(object sender, CancelEventArgs e)
        {
            if (MessageBox.Show("작성을 취소하시겠습니까?", "카드 보관함", MessageBoxButton.OKCancel) == MessageBoxResult.Cancel)
            {
                // Cancelling the dialog keeps the page open; OK lets the back navigation proceed.
                e.Cancel = true;
            }
        }
    }
}
