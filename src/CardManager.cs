/*
 * Defines the card records and a static store that keeps all cards in one in-memory list and
 * writes it to, or reads it from, a single isolated-storage file. Every new card takes its ID from
 * a shared static counter, so loading restores that counter after the cards are read, keeping new
 * IDs from repeating stored ones. The two card kinds differ only in the length of their integer
 * Data array, which also fixes how many integers each record holds on disk.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.IsolatedStorage;
using System.Linq;

namespace SecurityCard
{
    public abstract class CardData
    {
        /// <summary>
        /// Next ID to hand out; shared by both card kinds and saved at the end of the file.
        /// </summary>
        internal static int NextID = 1;
        private int cardID;
        private string name = "";
        private string password = "";
        private string code;
        
        /// <summary>
        /// Each construction consumes an ID, including cards built during loading, whose IDs are
        /// then overwritten from the file.
        /// </summary>
        public CardData()
        {
            cardID = NextID;
            NextID++;
        }

        public int ID
        {
            get
            {
                return cardID;
            }

            set
            {
                cardID = value;
            }
        }
        public string Name
        {
            get
            {
                return name;
            }

            set
            {
                name = value;
            }
        }
        public string Password
        {
            get
            {
                return password;
            }

            set
            {
                password = value;
            }
        }
        public string Code
        {
            get
            {
                return code;
            }

            set
            {
                code = value;
            }
        }
        public abstract int[] Data
        {
            get;
        }
    } // class CardData ;

    public class SecureCardData : CardData
    {
        /// <summary>
        /// 35 integers per secure card; LoadFrom reads exactly this many.
        /// </summary>
        private int[] cardData = new int[35];
        public override int[] Data
        {
            get
            {
                return cardData;
            }
        }


    } // class SecureCardData:CardData ;

    public class CreditCardData : CardData
    {
        /// <summary>
        /// Four number groups, then expiry year and month.
        /// </summary>
        private int[] cardData = new int[6];
        public override int[] Data
        {
            get
            {
                return cardData;
            }
        }


    } // class CreditCardData:CardData ;

    public static class DataManager
    {
        private static List<CardData> cardDatas = new List<CardData>();
        #region Public Properties
        /// <summary>
        /// The list itself is returned, so callers add to it directly and call SaveTo to persist.
        /// </summary>
        public static List<CardData> CardDatas
        {
            get
            {
                return cardDatas;
            }
        } // CardDatas 
        #endregion
        #region Public Methods
        /// <summary>
        /// Appends to the current list without clearing it; FileMode.Open throws when no file
        /// exists yet, so callers handle that.
        /// </summary>
        public static void LoadFrom()
        {
            using (var isoStream = new IsolatedStorageFileStream("cardDatas.arch",
                FileMode.Open, FileAccess.Read, IsolatedStorageFile.GetUserStoreForApplication()))
            {
                var reader = new BinaryReader(isoStream);
                int count = reader.ReadInt32();
                for (int i = 0; i < count; i++)
                {
                    CardData cd;
                    // Type byte 0 means a secure card; any other value is read as a credit card.
                    int cardType = reader.ReadByte();
                    if (cardType == 0)
                    {
                        cd = new SecureCardData();
                    }
                    else
                    {
                        cd = new CreditCardData();
                    }
                    cd.ID = reader.ReadInt32();
                    cd.Name = reader.ReadString();
                    cd.Code = reader.ReadString();
                    if (cd is SecureCardData)
                    {
                        for (int j = 0; j < 35; j++)
                        {
                            cd.Data[j] = reader.ReadInt32();
                        }
                    }
                    else
                    {
                        for (int j = 0; j < 6; j++)
                        {
                            cd.Data[j] = reader.ReadInt32();
                        }
                    }
                    cd.Password = reader.ReadString();
                    cardDatas.Add(cd);
                }
                // Restores the counter last, after the constructors above advanced it once per
                // card.
                CardData.NextID = reader.ReadInt32();
            }
        }
        public static void SaveTo()
        {
            // FileMode.Create replaces the whole file on each save. The layout is the count, then
            // per card a type byte, ID, name, code, Data integers and password, then the counter.
            using (var isoStream = new IsolatedStorageFileStream("cardDatas.arch",
                FileMode.Create, FileAccess.Write, IsolatedStorageFile.GetUserStoreForApplication()))
            {
                var writer = new BinaryWriter(isoStream);
                writer.Write(CardDatas.Count);
                foreach (var cd in CardDatas)
                {
                    if (cd is SecureCardData)
                    {
                        writer.Write((byte)0);
                    }
                    else
                    {
                        writer.Write((byte)1);
                    }
                    writer.Write(cd.ID);
                    writer.Write(cd.Name);
                    writer.Write(cd.Code);
                    // Writes Data.Length integers, 35 or 6, matching the counts LoadFrom reads for
                    // each type.
                    foreach (int i in cd.Data)
                    {
                        writer.Write(i);
                    }

                    writer.Write(cd.Password);
                }
                writer.Write(CardData.NextID);
            }
        } 
        #endregion
    } // public static class DataManager ;
}
