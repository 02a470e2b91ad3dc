/*
 * Collects one secure card: a name, a code, an optional password and 35 numeric slots, with the
 * slider choosing which slot the text box edits. The two change handlers keep the slot array and
 * the text box in step. Typing four characters moves the slider to the next slot, and moving the
 * slider loads that slot's value back into the box. The add button checks the inputs, copies
 * everything into a new SecureCardData, saves it through DataManager and goes back.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using Microsoft.Phone.Controls;
using Microsoft.Phone.Marketplace;
using Microsoft.Phone.Shell;

namespace SecurityCard
{
    public partial class AddSecurePage : PhoneApplicationPage
    {
        //--------------------------------------------------
        private int[] m_values = new int[35];

        //--------------------------------------------------
        public AddSecurePage()
        {
            InitializeComponent();
        }
        //--------------------------------------------------
        private void sldNumber_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            // ValueChanged can fire while InitializeComponent is still running, before the named
            // text block exists.
            if (txbNumber == null) return;

            txbNumber.Text = string.Format("{0:00}", (int)sldNumber.Value);
            // The handler is detached while the box is filled, so the value shown isn't parsed and
            // stored again and doesn't advance the slider. For example, slot 5 holding 42 shows
            // "0042" and a stored 0 shows an empty box.
            txtNumber.TextChanged -= txtNumber_TextChanged;
            if (m_values[(int)sldNumber.Value - 1] != 0)
                txtNumber.Text = string.Format("{0:0000}", m_values[(int)sldNumber.Value - 1]);
            else
                txtNumber.Text = "";
            txtNumber.TextChanged += txtNumber_TextChanged;
        }
        //--------------------------------------------------
        private void txtNumber_TextChanged(object sender, TextChangedEventArgs e)
        {
            int value;
            // Empty or non-numeric text is ignored, so clearing the box leaves the slot's earlier
            // value in place.
            if (!int.TryParse(txtNumber.Text, out value)) return;

            m_values[(int)sldNumber.Value - 1] = value;
            // Four or more characters move to the next slot, and the slider's ValueChanged then
            // loads that slot into the box; at slot 35 it stays put.
            if (txtNumber.Text.Length >= 4)
                if (sldNumber.Value != 35)
                    sldNumber.Value++;
        }
        //--------------------------------------------------
        private void appAdd_Click(object sender, EventArgs e)
        {
            // In trial mode a card can be saved only with an empty password.
            if (new LicenseInformation().IsTrial())
            {
                if (pwPassword.Password.Length > 0)
                {
                    MessageBox.Show("패스워드 기능은 구매 사용자만 사용할 수 있습니다.", "카드 보관함", MessageBoxButton.OK);
                    return;
                }
            }

            // Only name and code are required; the password and the slots may be left blank.
            if (txtName.Text.Trim() == "" || txtCode.Text.Trim() == "")
            {
                MessageBox.Show("작성하지 않은 항목이 있습니다.", "카드 보관함", MessageBoxButton.OK);
                return;
            }

            var cd = new SecureCardData();
            cd.Name = txtName.Text;
            cd.Code = txtCode.Text;
            for (int i = 0; i < 35; i++) cd.Data[i] = m_values[i];
            cd.Password = pwPassword.Password;

            // Adds the card to the shared list and saves the whole list before leaving, so
            // MainPage shows the new card when it reloads.
            DataManager.CardDatas.Add(cd);
            DataManager.SaveTo();
            NavigationService.GoBack();
        }
        //--------------------------------------------------
        private void PhoneApplicationPage_BackKeyPress(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // Choosing Cancel in the dialog keeps the user on the page; OK lets the back
            // navigation discard the entries.
            if (MessageBox.Show("작성을 취소하시겠습니까?", "카드 보관함", MessageBoxButton.OKCancel) == MessageBoxResult.Cancel)
                e.Cancel = true;
        }
        //--------------------------------------------------
    }
}
