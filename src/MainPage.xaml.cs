/*
 * Shows the stored cards in two lists, secure cards in one and all other cards in the other, and
 * gives each item tap navigation and a delete menu. When nothing is in memory on load, it asks
 * DataManager to load. If that throws, it imports cards from per-card files under /Files and
 * /CreditFiles and saves them through DataManager. Tapping a card opens its view page directly
 * when it has no password, or PasswordPage otherwise. Deletion and clearing remove cards from both
 * the lists and DataManager.CardDatas, then save.
 */
using System;
using System.Windows;
using Microsoft.Phone.Controls;
using System.IO.IsolatedStorage;
using System.IO;

namespace SecurityCard
{
	public partial class MainPage : PhoneApplicationPage
	{
        //--------------------------------------------------
        public MainPage()
        {
            InitializeComponent();
        }
        //--------------------------------------------------
        private void PhoneApplicationPage_Loaded(object sender, RoutedEventArgs e)
        {
            if (DataManager.CardDatas.Count == 0)
            {
                try
                {
                    // Any exception here switches to importing from the per-card files below.
                    DataManager.LoadFrom();
                }
                catch
                {
                	if (IsolatedStorageFile.GetUserStoreForApplication().DirectoryExists("/Files"))
	                {
	                    string[] names = IsolatedStorageFile.GetUserStoreForApplication().GetFileNames("Files/*");
	                    foreach (string name in names)
	                    {
		                    using (var isfs = new IsolatedStorageFileStream("/Files/" + name, FileMode.Open, IsolatedStorageFile.GetUserStoreForApplication()))
		                    {
		                        var reader = new BinaryReader(isfs);
		
		                        var cd = new SecureCardData();
		                        // The file name becomes the card name.
		                        cd.Name = name;
		                        // The first field is a length-prefixed string, read as the card
		                        // code.
		                        cd.Code = reader.ReadString();
		                        var values = new byte[35, 4];
		                        // The next 140 bytes are 35 slots of 4 bytes, each XORed with
		                        // 0x33, filling values row by row: byte i goes to slot i / 4,
		                        // position i % 4.
		                        for (int i = 0; i < 35 * 4; i++)
		                        {
		                            values[i / 4, i % 4] = (byte)(reader.ReadByte() ^ 0x33);
		                        }
		                        for (int i = 0; i < 35; i++)
		                            cd.Data[i] = values[i, 0] * 1000 + values[i, 1] * 100 + values[i, 2] * 10 + values[i, 3];
		                        DataManager.CardDatas.Add(cd);
		                    }
	                    }
	                }
                    if (IsolatedStorageFile.GetUserStoreForApplication().DirectoryExists("/CreditFiles"))
                    {
                        string[] names = IsolatedStorageFile.GetUserStoreForApplication().GetFileNames("CreditFiles/*");
                        foreach (string name in names)
                        {
                            using (var isfs = new IsolatedStorageFileStream("/CreditFiles/" + name, FileMode.Open, IsolatedStorageFile.GetUserStoreForApplication()))
                            {
                                var reader = new BinaryReader(isfs);

                                var cd = new CreditCardData();
                                cd.Name = name;
                                // The first four Int16 fields, each XORed with 0x24, fill Data[0]
                                // to Data[3].
                                cd.Data[0] = reader.ReadInt16() ^ 0x24;
                                cd.Data[1] = reader.ReadInt16() ^ 0x24;
                                cd.Data[2] = reader.ReadInt16() ^ 0x24;
                                cd.Data[3] = reader.ReadInt16() ^ 0x24;
                                // An Int32 XORed with 0x67 becomes the code as a decimal string.
                                cd.Code = (reader.ReadInt32() ^ 0x67).ToString();
                                // A date string is parsed with the current culture, and only its
                                // year and month are kept, in Data[4] and Data[5].
                                DateTime dt = DateTime.Parse(reader.ReadString());
                                cd.Data[4] = dt.Year;
                                cd.Data[5] = dt.Month;
                                DataManager.CardDatas.Add(cd);
                                
                            }
                        }
                    }
                    
                    // Saves the imported cards through DataManager; the old files are left where
                    // they are.
                    DataManager.SaveTo();
                }
            }

            // Loaded runs each time the page is shown again, such as after returning from an add
            // page, so both lists are rebuilt from CardDatas.
            lstSecure.Items.Clear();
            lstCredit.Items.Clear();
            foreach (var cd in DataManager.CardDatas)
            {
                var ci = new CardItem(cd);

                ci.Tap += delegate(object s, System.Windows.Input.GestureEventArgs ee)
                {
                    // An empty password goes straight to the view page for the card's type; any
                    // other password routes through PasswordPage with the same id.
                    if (cd.Password == "")
                    {
                        if (cd is SecureCardData)
                            NavigationService.Navigate(new Uri("/ViewSecurePage.xaml?id=" + cd.ID.ToString(), UriKind.Relative));
                        else
                            NavigationService.Navigate(new Uri("/ViewCreditPage.xaml?id=" + cd.ID.ToString(), UriKind.Relative));
                    }
                    else
                        NavigationService.Navigate(new Uri("/PasswordPage.xaml?id=" + cd.ID.ToString(), UriKind.Relative));
                };
                var cmenu = new ContextMenu();
                var mi = new MenuItem { Header = "삭제" };
                mi.Tap += delegate(object s, System.Windows.Input.GestureEventArgs ee)
                {
                    if (MessageBox.Show("삭제하시겠습니까? 삭제하면 복구할 수 없습니다.", "카드 보관함", MessageBoxButton.OKCancel) == MessageBoxResult.Cancel) return;

                    // The captured item is removed from whichever list holds it, then the card is
                    // removed from CardDatas and the change is saved.
                    if (cd is SecureCardData)
                        lstSecure.Items.Remove(ci);
                    else
                        lstCredit.Items.Remove(ci);

                    DataManager.CardDatas.Remove(cd);
                    DataManager.SaveTo();
                };
                cmenu.Items.Add(mi);
                ContextMenuService.SetContextMenu(ci, cmenu);
                TiltEffect.SetIsTiltEnabled(ci, true);

                // Only SecureCardData goes to the secure list; every other card type goes to the
                // credit list.
                if (cd is SecureCardData)
                    lstSecure.Items.Add(ci);
                else
                    lstCredit.Items.Add(ci);
            }
        }
        //--------------------------------------------------
        private void abbAddSecure_Click(object sender, EventArgs e)
        {
            NavigationService.Navigate(new Uri("/AddSecurePage.xaml", UriKind.Relative));
        }
        //--------------------------------------------------
        private void abbAddCredit_Click(object sender, EventArgs e)
        {
            NavigationService.Navigate(new Uri("/AddCreditPage.xaml", UriKind.Relative));
        }
        //--------------------------------------------------
        private void mnuClear_Click(object sender, EventArgs e)
        {
            // Clears both lists and all cards, then saves the empty list after the user confirms.
            if (MessageBox.Show("모두 삭제하시겠습니까? 삭제하면 복구할 수 없습니다.", "카드 보관함", MessageBoxButton.OKCancel) == MessageBoxResult.Cancel) return;

            lstCredit.Items.Clear();
            lstSecure.Items.Clear();

            DataManager.CardDatas.Clear();
            DataManager.SaveTo();
        }
        //--------------------------------------------------
    }
}
