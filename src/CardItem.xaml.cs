/*
 * Shows one stored card as a list item: assigning CardData refreshes the name, a fill colour that
 * tells secure cards from credit cards, and a code line.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace SecurityCard
{
    public partial class CardItem : UserControl
    {
        public CardItem(CardData cardData)
        {
            InitializeComponent();
            CardData = cardData;
        }

        private CardData cardData;

        public CardData CardData
        {
            get
            {
                return cardData;
            }

            set
            {
                cardData = value;
                txbCardName.Text = cardData.Name;
                if (cardData is SecureCardData)
                {
                    rtCardType.Fill = new SolidColorBrush(Color.FromArgb(255, 75, 125, 128));
                    txbCode.Text = cardData.Code;
                }
                else
                {
                    rtCardType.Fill = new SolidColorBrush(Color.FromArgb(255, 128, 125, 75));
                    // Only the first three number groups are shown, each padded to four digits,
                    // with the last masked; Data {12, 3456, 7890, ...} gives
                    // "0012-3456-7890-XXXX".
                    txbCode.Text = String.Format("{0:0000}-{1:0000}-{2:0000}-XXXX",
                        cardData.Data[0] , cardData.Data[1] , cardData.Data[2] );
                }
            }
        }
    }
}
