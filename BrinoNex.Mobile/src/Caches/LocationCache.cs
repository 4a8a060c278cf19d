/*
 * Holds one process-wide list of ApiLocation objects, reached through Instance, which creates the
 * cache on the first read and returns that same object on every later read.
 */
using System;
using System.Collections.Generic;
using BrinoNex.ApiModels;
using BrinoNex.Mobile.Api;

namespace BrinoNex.Mobile.Caches
{
    public class LocationCache
    {
        // STATIC SINGLETON
        static LocationCache instance;

        List<ApiLocation> locations;

        /// <summary>
        /// The constructor is private, so Instance is the only way to create the cache, and the
        /// list starts out empty rather than null.
        /// </summary>
        LocationCache()
        {
            this.Locations = new List<ApiLocation>();
        }


        public static LocationCache Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new LocationCache();
                }
                return instance;
            }
        }

            /// <summary>
            /// Getter/setter för Aktuella locations
            /// </summary>
            /// 
        public List<ApiLocation> Locations
        {
            get { return locations; }
            // Callers must assign a non-null list, because its Count is read for the log line
            // right after the value is stored.
            set
            {
                this.locations = value;
                Console.WriteLine("Locations loaded: " + locations.Count);
            }
        }

     
    }
        
        
        
    }
