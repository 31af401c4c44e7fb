/*
 * Describes one dashboard tile: its grid position with row and column spans, text, colours, icon
 * and action. The values are filled either through property setters or from a row dictionary keyed
 * by lowercase column names. Styling and behaviour options travel as a JSON string in Parameters,
 * which DashboardParameters parses lazily into a DashboardParameter and caches. VisualParameters
 * stores each style value as a raw string or number. Its Get methods, and read-only properties
 * that call them on every read, turn those strings into Xamarin.Forms Thickness, Color,
 * FontAttributes, LayoutOptions and TextAlignment values, with a fixed default for empty input.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using Newtonsoft.Json;
using Shared.Converters;
using Shared.Serializers;
using SQLite;
using Xamarin.Forms;

using Color = Xamarin.Forms.Color;

namespace Shared.Dashboard
{
    public class DashboardItem
    {
        /// <summary>
        /// Adds the non-visual options of a tile to its styling: a target Url, categories, a
        /// metadata key, identifiers, a package name, and the texts and dismiss flag of a message.
        /// All of them come from the same JSON object as the visual fields.
        /// </summary>
        public class DashboardParameter : VisualParameters
        {
            public string Url { get; set; }
            /// <summary>
            /// Category is a public field rather than a property, and it starts as an empty array
            /// rather than null.
            /// </summary>
            public string[] Category = new string[] { };
            public string MetaKey { get; set; }
            public bool TriggerOnStart { get; set; }
            public string Id { get; set; }
            public string ParentId { get; set; }
            public string PackageName { get; set; }
            public string MessageTitle { get; set; }
            public string MessageBody { get; set; }
            public string MessageOkay { get; set; }
            public string MessageCancel { get; set; }
            public bool MessageDismiss { get; set; }
        }

        public class VisualParameters
        {
            public string Text { get; set; }

            /// <summary>
            /// Margin holds four comma-separated numbers in Thickness order left, top, right,
            /// bottom, for example "4,2,4,2".
            /// </summary>
            public string Margin { get; set; }
            /// <summary>
            /// Adds extra to every side. With Margin "1,2,3,4" and extra 5 the result is left 6,
            /// top 7, right 8, bottom 9. An empty Margin, or one with fewer than four parts, gives
            /// a uniform Thickness of extra on all sides, and parts after the fourth are ignored.
            /// </summary>
            public Thickness GetMargin(int extra = 0)
            {
                if (string.IsNullOrEmpty(Margin))
                {
                    return new Thickness(extra);
                }

                string[] array = Margin.Split(new[] { ',' });

                if (array.Length < 4)
                {
                    return new Thickness(extra);
                }

                return new Thickness(Convert.ToDouble(array[0]) + extra, Convert.ToDouble(array[1]) + extra, Convert.ToDouble(array[2]) + extra, Convert.ToDouble(array[3]) + extra);
            }
            /// <summary>
            /// Recomputed from the Margin string on every read, with no extra amount added.
            /// </summary>
            public Thickness MarginProperty {get {return GetMargin();}}

            public string Display { get; set; } = "";

            public double Height { get; set; } = 20;

            public string Padding { get; set; }
            /// <summary>
            /// Uses the same parsing rule as GetMargin but with no extra amount, so an empty or
            /// short Padding gives zero on all sides.
            /// </summary>
            public Thickness GetPadding()
            {
                if (string.IsNullOrEmpty(Padding))
                {
                    return new Thickness(0);
                }

                string[] array = Padding.Split(new[] { ',' });

                if (array.Length < 4)
                {
                    return new Thickness(0);
                }

                return new Thickness(Convert.ToDouble(array[0]), Convert.ToDouble(array[1]), Convert.ToDouble(array[2]), Convert.ToDouble(array[3]));
            }
            public Thickness PaddingProperty { get { return GetPadding(); } }

            public string BorderColor { get; set; }
            /// <summary>
            /// An empty BorderColor gives Transparent, so no border is visible. Any other value
            /// goes to Color.FromHex, which takes forms such as "#RRGGBB" or "#AARRGGBB".
            /// </summary>
            public Color GetBorderColor()
            {
                if (string.IsNullOrEmpty(BorderColor))
                {
                    return Color.Transparent;
                }
                return Color.FromHex(BorderColor);
            }
            public Color BorderColorProperty { get { return GetBorderColor(); } }

            public double BorderThickness { get; set; } = 0;
            public double CornerRadius { get; set; } = 3;

            public string BackColor { get; set; }
            public Color GetBackColor()
            {
                if (string.IsNullOrEmpty(BackColor))
                {
                    return Color.Transparent;
                }
                return Color.FromHex(BackColor);
            }
            public Color BackColorProperty { get { return GetBackColor(); } }

            public string FontColor { get; set; }
            public Color GetFontColor()
            {
                if (string.IsNullOrEmpty(FontColor))
                {
                    return Color.Black;
                }
                return Color.FromHex(FontColor);
            }
            public Color FontColorProperty { get { return GetFontColor(); } }

            public string IconColor { get; set; }
            /// <summary>
            /// The icon defaults to White when empty, unlike the font, which defaults to Black.
            /// GetIconColor has no matching read-only property.
            /// </summary>
            public Color GetIconColor()
            {
                if (string.IsNullOrEmpty(IconColor))
                {
                    return Color.White;
                }
                return Color.FromHex(IconColor);
            }

            public double IconWidth { get; set; }
            public double IconHeight { get; set; }

            public string FontFamily { get; set; } = "Times New Roman";

            public double FontSize { get; set; } = 12;

            public string FontAttributes { get; set; }
            /// <summary>
            /// Combines comma-separated flag names with bitwise OR, so "Bold,Italic" yields Bold |
            /// Italic, and empty input gives None. Enum.Parse is case-sensitive here, so "bold" or
            /// an unknown name throws ArgumentException.
            /// </summary>
            public Xamarin.Forms.FontAttributes GetFontAttributes()
            {
                Xamarin.Forms.FontAttributes current = Xamarin.Forms.FontAttributes.None;

                if (string.IsNullOrEmpty(FontAttributes))
                {
                    return current;
                }

                string[] array = FontAttributes.Split(new[] { ',' });

                foreach(string item in array)
                {
                    Xamarin.Forms.FontAttributes value = (Xamarin.Forms.FontAttributes)Enum.Parse(typeof(Xamarin.Forms.FontAttributes), item);
                    current |=  value;
                }

                return current;
            }
            public Xamarin.Forms.FontAttributes FontAttributesProperty { get { return GetFontAttributes(); } }

            public double LineHeight { get; set; } = 1;

            public string HorizontalIconAlign { get; set; }
            /// <summary>
            /// Compares case-insensitively against "start", "end" and "fill". An empty or
            /// unrecognised value falls back to Center instead of throwing, unlike the text
            /// alignment getters.
            /// </summary>
            public LayoutOptions GetHorizontalIconAlign()
            {
                if (! string.IsNullOrEmpty(HorizontalIconAlign))
                {
                    if (HorizontalIconAlign.ToLower() == "end")
                    {
                        return LayoutOptions.End;
                    }
                    else if (HorizontalIconAlign.ToLower() == "start")
                    {
                        return LayoutOptions.Start;
                    }
                    else if (HorizontalIconAlign.ToLower() == "fill")
                    {
                        return LayoutOptions.Fill;
                    }
                }

                return LayoutOptions.Center;
            }

            public string VerticalIconAlign { get; set; }
            /// <summary>
            /// Uses the same mapping and the same Center fallback as GetHorizontalIconAlign.
            /// </summary>
            public LayoutOptions GetVerticalIconAlign()
            {
                if (!string.IsNullOrEmpty(VerticalIconAlign))
                {
                    if (VerticalIconAlign.ToLower() == "end")
                    {
                        return LayoutOptions.End;
                    }
                    else if (VerticalIconAlign.ToLower() == "start")
                    {
                        return LayoutOptions.Start;
                    }
                    else if (VerticalIconAlign.ToLower() == "fill")
                    {
                        return LayoutOptions.Fill;
                    }
                }

                return LayoutOptions.Center;
            }

            public string HorizontalTextAlign { get; set; }
            /// <summary>
            /// Parses the string as a TextAlignment name (Start, Center or End) with case-sensitive
            /// Enum.Parse, so a lowercase or unknown value throws ArgumentException. Only empty
            /// input gets the Center default.
            /// </summary>
            public TextAlignment GetHorizontalTextAlign()
            {
                TextAlignment current = TextAlignment.Center;

                if (string.IsNullOrEmpty(HorizontalTextAlign))
                {
                    return current;
                }

                return (TextAlignment)Enum.Parse(typeof(TextAlignment), HorizontalTextAlign);
            }
            public TextAlignment HorizontalTextAlignProperty { get { return GetHorizontalTextAlign(); } }

            public string VerticalTextAlign { get; set; }
            /// <summary>
            /// Follows the same rules as GetHorizontalTextAlign.
            /// </summary>
            public TextAlignment GetVerticalTextAlign()
            {
                TextAlignment current = TextAlignment.Center;

                if (string.IsNullOrEmpty(VerticalTextAlign))
                {
                    return current;
                }

                return (TextAlignment)Enum.Parse(typeof(TextAlignment), VerticalTextAlign);
            }
            public TextAlignment VerticalTextAlignProperty { get { return GetVerticalTextAlign(); } }
        }

        /// <summary>
        /// Leaves every property at its default so that values can be assigned afterwards.
        /// </summary>
        public DashboardItem()
        {
        }

        /// <summary>
        /// Copies one row field per property using lowercase keys. Id is not read from the row, so
        /// items built this way log under Text in GetLogId unless Id is set later.
        /// </summary>
        public DashboardItem(Dictionary<string, object> row)
        {
            Text = row.ToString("text");
            Action = row.ToString("action");
            Backcolor = row.ToString("backcolor");
            Forecolor = row.ToString("forecolor");
            Section = row.ToString("section");
            Row = row.ToInt32("row");
            RowSpan = row.ToInt32("rowspan");
            Column = row.ToInt32("column");
            ColumnSpan = row.ToInt32("columnspan");
            Icon = row.ToString("icon");
            Parameters = row.ToString("parameters");
            Height = row.ToDouble("height");
            FontSize = row.ToDouble("fontsize");
            HelpUrl = row.ToString("helpurl");
        }

        public string Id { get; set; }
        public string Text { get; set; }
        public string Action { get; set; }
        public string Backcolor { get; set; }
        public string Forecolor { get; set; }
        public string Section { get; set; }
        public int Row { get; set; }
        public int RowSpan { get; set; }
        public int Column { get; set; }
        public int ColumnSpan { get; set; }
        public string Icon { get; set; }
        public string Parameters { get; set; }
        public double Height { get; set; }
        public double FontSize { get; set; }
        public string HelpUrl { get; set; }

        /// <summary>
        /// Returns Id when it has a value and Text otherwise, so items without an Id still have
        /// something to log. If both are empty, Text is returned as it is, possibly null.
        /// </summary>
        public string GetLogId()
        {
            if (!string.IsNullOrEmpty (Id))
            {
                return Id;
            }
            return Text;
        }

        /// <summary>
        /// JsonIgnore and Ignore keep this derived object out of JSON output and out of the SQLite
        /// table. Only the Parameters string is stored.
        /// </summary>
        [JsonIgnore]
        [Ignore]
        public DashboardParameter DashboardParameters
        {
            get
            {
                // Parsing happens only on the first read and the result stays in the field.
                // Assigning Parameters after that does not change what this property returns.
                if (dashboardParameters == null)
                {
                    if (!string.IsNullOrEmpty (Parameters))
                    {
                        // Malformed JSON is swallowed and leaves the field null, so the fallback
                        // below supplies an empty DashboardParameter with default styling.
                        try
                        {
                            dashboardParameters = JSON.Deserialize<DashboardParameter>(Parameters);
                        }
                        catch { }
                    }                    
                }

                if (dashboardParameters == null)
                {
                    dashboardParameters = new DashboardParameter();
                }
                
                return dashboardParameters;
            }
        }

        private DashboardParameter dashboardParameters;
    }
}
