/*
 * Reads and writes app settings from two separate stores. The auth token lives in the
 * Xamarin.Forms Application.Current.Properties dictionary, while the branch id comes from
 * Xamarin.Essentials Preferences, so Clear wipes the token but leaves the branch id untouched.
 */
using System;
using System.Collections.Generic;
using Xamarin.Forms;
using Xamarin.Essentials;
using System.Threading.Tasks;
using BrinoNex.ApiModels;

namespace BrinoNex.Mobile.Helpers
{
    public class SettingHelper
    {
        public async static Task Clear() //denna funktion rensar minnet
        {
            Application.Current.Properties.Clear();
            await Application.Current.SavePropertiesAsync();
        }

        public static string AuthToken
        {
            get
            {
                string returntext = null;


                if (Application.Current.Properties.ContainsKey("AuthToken"))
                {
                    returntext = Application.Current.Properties["AuthToken"].ToString();
                }
                return returntext;
            }

            // The existing key is removed first because Add throws on a key that already exists;
            // the new value stays in memory until the properties are saved.
            set
            {
                if (Application.Current.Properties.ContainsKey("AuthToken"))
                {
                    Application.Current.Properties.Remove("AuthToken");
                }
                Application.Current.Properties.Add("AuthToken", value);
            }
        }


        public static int Branch_Id 
        {
           get 
            {
                // Returns 1 when no BranchId preference has been stored.
                return Preferences.Get("BranchId", 1);
            }
        }

    }
}
