/*
 * Describes a named set of offline assets for a bound Xamarin.Forms view. It shows the set's size
 * in megabytes and its last download time as text. Only LastDownload raises change notifications;
 * the other setters do not.
 */
using System;
using System.Collections.Generic;
using Xamarin.Forms;
using System.ComponentModel;

namespace Shared.WebApi.Offline.Assets
    {
    public class OfflineAssetSet:INotifyPropertyChanged
        {
        public event PropertyChangedEventHandler PropertyChanged;
        public OfflineAssetSet()
            {
            }
        public string Description { get; set; }
        public string Type { get; set; }
        public long Size { get; set; }
        /// <summary>
        /// Treats Size as bytes and divides by 1024 twice, so 1572864 shows as "1.5 MB" with one
        /// decimal.
        /// </summary>
        public string FileSizeString { get { return (Size / 1024d / 1024d).ToString("F1")+" MB";} }  
        DateTime? lastDownload;
        public DateTime? LastDownload 
            { 
            get 
                {
                return lastDownload; 
                }
            set 
                { 
                // Notifies only when the value actually changes. A null property name tells
                // bindings that every property changed, so LastDownloadString refreshes too.
                if (lastDownload!=value)
                    {
                    lastDownload = value; 
                    PropertyChanged?.Invoke(this,new PropertyChangedEventArgs(null));
                    }
                }
            }
        public string LastDownloadString
            {
            get
                {
                if (!LastDownload.HasValue)
                    return "-- never downloaded --";
                else
                    return "last download " + LastDownload.Value.ToString("MM/dd/yyyy hh:mm tt");
                }
            }
        public bool Selected { get; set; }
        public List<OfflineAsset> Assets { get; set; }
        }
    }
