/*
 * Keeps a purchase expiry date, set 21 days ahead on each save and written with BinaryFormatter to
 * appsig.bin in the app's local storage folder. Load copies the saved date into the current
 * instance and IsValid compares it with the clock. A freshly built token therefore reports invalid
 * until Load finds a saved file. The nested binder limits deserialization to the PurchaseToken
 * type.
 */
using System;
using System.IO;
using LANTALIO.Config;
using LANTALIO.Control;
using PCLStorage;

namespace LANTALIO.Control
{
    [System.Serializable]
    public class PurchaseToken
    {
        private string Content { get { return "hlmproSecuredKey"; } }
        /// <summary>
        /// Stored as "year;month;day" with no zero padding; an empty string means there is no
        /// token.
        /// </summary>
        private string Date { get; set; }

        public PurchaseToken()
        {
            this.Date = "";
        }

        public void SetToken()
        {
            DateTime dtt = DateTime.Now;
            dtt = dtt.AddDays(21);
            this.Date = dtt.Year + ";" + dtt.Month + ";" + dtt.Day;
        }

        public bool IsValid()
        {
            if (this.Content == "hlmproSecuredKey")
            {
                try
                {
                    if (Date != "")
                    {
                        string[] ty = Date.Split(';');
                        int year = Convert.ToInt32(ty[0]);
                        int month = Convert.ToInt32(ty[1]);
                        int day = Convert.ToInt32(ty[2]);
                        // The stored date is taken at midnight, so a token set 21 days ahead stops
                        // being valid once that day begins and stays valid through day 20.
                        if (new DateTime(year, month, day) >= DateTime.Now)
                        {
                            return true;
                        }
                    }
                }
                catch (Exception e)
                {
                    // Malformed text or an impossible date such as month 13 makes Convert or the
                    // DateTime constructor throw, and that reads as invalid.
                    return false;
                }
            }

            return false;
        }

        public void Save()
        {
            // Every save restarts the 21-day window before writing.
            this.SetToken();
            using (Stream stream = File.Open(FileSystem.Current.LocalStorage.Path + "/appsig.bin", FileMode.Create))
            {
                System.Runtime.Serialization.Formatters.Binary.BinaryFormatter bin = new System.Runtime.Serialization.Formatters.Binary.BinaryFormatter();
                bin.Serialize(stream, this);
            }
        }

        public void Load()
        {
            try
            {
                using (Stream stream = File.Open(FileSystem.Current.LocalStorage.Path + "/appsig.bin", FileMode.Open))
                {
                    System.Runtime.Serialization.Formatters.Binary.BinaryFormatter bin = new System.Runtime.Serialization.Formatters.Binary.BinaryFormatter();
                    // Any other type name makes the binder throw SerializationException; the catch
                    // below then leaves Date as it was.
                    bin.Binder = new TokenBinder();
                    PurchaseToken ss = (PurchaseToken)bin.Deserialize(stream);
                    stream.Close();
                    stream.Dispose();
                    this.Date = ss.Date;
                }
            }
            catch (Exception e)
            {
            }
        }

        private sealed class TokenBinder : System.Runtime.Serialization.SerializationBinder
        {
            public override Type BindToType(string assemblyName, string typeName)
            {
                if (typeName == typeof(PurchaseToken).FullName)
                {
                    return typeof(PurchaseToken);
                }
                throw new System.Runtime.Serialization.SerializationException("Unexpected type: " + typeName);
            }
        }
    }
}
