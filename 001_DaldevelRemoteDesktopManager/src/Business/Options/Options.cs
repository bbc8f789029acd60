/*
 * Holds the serializable settings types for list and tree columns, inventory, key mappings,
 * add-ons, reports, session tools, UI tabs, terminal display and clipboard process rules. Many
 * constructors set each property to the same value named in its DefaultValue attribute, and the
 * XML serializer leaves out members equal to that value. A freshly built object therefore writes
 * almost nothing. Some types add a check for whether an instance still holds those defaults:
 * InventoryOption.isEmpty, OptionUILayout.IsDefault and TerminalOption.IsEmpty. TerminalOption
 * also copies its colours to and from a TerminalColorList, and the clipboard configurations match
 * a running process and its command line against configured patterns.
 */
namespace Daldevel.RemoteDesktopManager.Business.Options
{
    using System;
    using System.Collections.Generic;
    using System.Diagnostics;
    using System.Linq;
    using System.Threading.Tasks;
    using System.Xml;
    using System.Xml.Schema;
    using System.Xml.Serialization;
    using Daldevel.RemoteDesktopManager.Managers;
    using Newtonsoft.Json;
    using System.ComponentModel;

    /// <summary>
    /// Name, width and visibility of one grid column. The parameterless constructor leaves Name
    /// null, Width 0 and Visible false, since it sets nothing.
    /// </summary>
    public class GridColumnInfo
    {
        public GridColumnInfo()
        {
        }

        public GridColumnInfo(string name, int width, bool visible)
        {
            this.Name = name;
            this.Visible = visible;
            this.Width = width;
        }

        public string Name { get; set; }

        public bool Visible { get; set; }

        public int Width { get; set; }
    }

    /// <summary>
    /// XmlSerializerAssembly tells XmlSerializer to load a pregenerated serializer from the
    /// assembly named Core.XmlSerializers instead of generating one at run time.
    /// </summary>
    [Serializable]
    [XmlSerializerAssembly("Core.XmlSerializers")]
    public class InventoryOption
    {
        /// <summary>
        /// These values must stay equal to the DefaultValue attributes below. If they differ, a
        /// default object writes extra XML, and isEmpty stops recognising the defaults. Four
        /// sections start on, six start off, and prompting starts on.
        /// </summary>
        public InventoryOption()
        {
            this.Mode = InventoryOptionMode.Default;
            this.ShowSystemInformation = true;
            this.ShowLogicalDrive = true;
            this.ShowNetworkAdapter = true;
            this.ShowLocalAccounts = true;
            this.ShowPrinters = false;
            this.ShowProducts = false;
            this.ShowWindowsHotfix = false;
            this.ShowShares = false;
            this.ShowServices = false;
            this.ShowStartUp = false;
            this.PromptForOptions = true;
        }

        [DefaultValue(InventoryOptionMode.Default)]
        public InventoryOptionMode Mode { get; set; }

        [DefaultValue(true)]
        public bool PromptForOptions { get; set; }

        [DefaultValue(true)]
        public bool ShowLocalAccounts { get; set; }

        [DefaultValue(true)]
        public bool ShowLogicalDrive { get; set; }

        [DefaultValue(true)]
        public bool ShowNetworkAdapter { get; set; }

        [DefaultValue(false)]
        public bool ShowPrinters { get; set; }

        [DefaultValue(false)]
        public bool ShowProducts { get; set; }

        [DefaultValue(false)]
        public bool ShowServices { get; set; }

        [DefaultValue(false)]
        public bool ShowShares { get; set; }

        [DefaultValue(false)]
        public bool ShowStartUp { get; set; }

        [DefaultValue(true)]
        public bool ShowSystemInformation { get; set; }

        [DefaultValue(false)]
        public bool ShowWindowsHotfix { get; set; }

        /// <summary>
        /// Returns true only when every member still equals its constructor value. For example,
        /// setting ShowPrinters to true, or ShowLogicalDrive to false, makes it return false. A
        /// property added to the class without being added here is ignored by this check.
        /// </summary>
        public bool isEmpty()
        {
            return this.Mode == InventoryOptionMode.Default &&
                   this.ShowSystemInformation &&
                   this.ShowLogicalDrive &&
                   this.ShowNetworkAdapter &&
                   this.ShowLocalAccounts &&
                   !this.ShowPrinters &&
                   !this.ShowProducts &&
                   !this.ShowWindowsHotfix &&
                   !this.ShowShares &&
                   !this.ShowServices &&
                   !this.ShowStartUp &&
                   this.PromptForOptions;
        }
    }

    /// <summary>
    /// Wraps the column layout of a list view as an array of GridColumnInfo.
    /// </summary>
    public class ListViewInfo
    {
        /// <summary>
        /// Starts as an empty array, so a new instance never exposes null. The setter below can
        /// still store null if a caller assigns it.
        /// </summary>
        private GridColumnInfo[] infos = new GridColumnInfo[]{};
        

        public ListViewInfo()
        {
        }

        public GridColumnInfo[] Infos
        {
            get => this.infos;
            set => this.infos = value;
        }
    }

    /// <summary>
    /// One key-mapping entry: a local key code and modifier masks paired with a remote key code and
    /// masks.
    /// </summary>
    [Serializable]
    [XmlSerializerAssembly("Core.XmlSerializers")]
    public class MappedShortcut
    {
        /// <summary>
        /// Key codes start at -1 and masks at 0, matching the DefaultValue attributes, so an
        /// untouched mapping writes only its non-default fields.
        /// </summary>
        public MappedShortcut()
        {
            this.Enabled = true;
            this.LocalKeyCode = -1;
            this.LocalMasks = 0;
            this.RemoteKeyCode = -1;
            this.RemoteMasks = 0;
        }

        [DefaultValue(true)]
        public bool Enabled { get; set; }

        [DefaultValue(-1)]
        public int LocalKeyCode { get; set; }

        [DefaultValue(0)]
        public uint LocalMasks { get; set; }

        [DefaultValue(-1)]
        public int RemoteKeyCode { get; set; }

        [DefaultValue(0)]
        public uint RemoteMasks { get; set; }
    }

    /// <summary>
    /// Associates a settings string with an add-on Guid. Neither member has a DefaultValue, so both
    /// are always written. The parameterless constructor exists because XmlSerializer needs one.
    /// </summary>
    [Serializable]
    public class OptionGlobalAddOnSettings
    {
        public OptionGlobalAddOnSettings()
        {
        }

        public OptionGlobalAddOnSettings(Guid addOnId, string data)
        {
            this.AddOnId = addOnId;
            this.Data = data;
        }

        public Guid AddOnId { get; set; }

        public string Data { get; set; }
    }

    /// <summary>
    /// Selects a report by Guid along with an optional CSS file name.
    /// </summary>
    public class OptionReport
    {
        public OptionReport()
        {
            // Guid.Empty marks an instance where no report has been chosen.
            this.ReportID = Guid.Empty;
            this.CssFilename = string.Empty;
        }

        [DefaultValue("")]
        public string CssFilename { get; set; }

        /// <summary>
        /// XmlIgnore keeps this out of the XML. Nothing is cached: each read asks
        /// Kernel.ReportService for the descriptor matching the current ReportID.
        /// </summary>
        [XmlIgnore]
        public ReportDescriptor Descriptor
        {
            get => Kernel.ReportService.GetReportDescriptor(this.ReportID);
        }

        /// <summary>
        /// XmlAttribute makes the Guid an attribute of the element rather than a child element.
        /// </summary>
        [DefaultValue("")]
        [XmlAttribute]
        public Guid ReportID { get; set; }
    }



    
    /// <summary>
    /// Records whether the session tool with a given ID is visible. Both members are written as XML
    /// attributes.
    /// </summary>
    [Serializable]
    [XmlSerializerAssembly("Core.XmlSerializers")]
    public class OptionSessionTool
    {
        public OptionSessionTool()
        {
            this.ID = string.Empty;
            this.Visible = true;
        }

        [XmlAttribute]
        [DefaultValue("")]
        public string ID { get; set; }

        [DefaultValue(true)]
        [XmlAttribute]
        public bool Visible { get; set; }
    }

    /// <summary>
    /// Visibility of six UI tabs, all shown by default.
    /// </summary>
    [Serializable]
    [XmlSerializerAssembly("Core.XmlSerializers")]
    public class OptionUILayout
    {
        public OptionUILayout()
        {
            this.ShowTabOpenedConnections = true;
            this.ShowTabMRU = true;
            this.ShowTabFavorites = true;
            this.ShowTabPersonalConnections = true;
            this.ShowTabTools = true;
            this.ShowTabHeader = true;
        }

        [DefaultValue(true)]
        public bool ShowTabFavorites { get; set; }

        [DefaultValue(true)]
        public bool ShowTabHeader { get; set; }

        [DefaultValue(true)]
        public bool ShowTabMRU { get; set; }

        [DefaultValue(true)]
        public bool ShowTabOpenedConnections { get; set; }

        [DefaultValue(true)]
        public bool ShowTabPersonalConnections { get; set; }

        [DefaultValue(true)]
        public bool ShowTabTools { get; set; }

        /// <summary>
        /// True only when all six tabs are shown. Hiding any one of them, for example the MRU tab,
        /// returns false.
        /// </summary>
        public bool IsDefault()
        {
            return this.ShowTabOpenedConnections &&
                   this.ShowTabMRU &&
                   this.ShowTabFavorites &&
                   this.ShowTabPersonalConnections &&
                   this.ShowTabTools&&
                   this.ShowTabHeader;
        }
    }

    /// <summary>
    /// Names a shortcut string together with a ShortcutMappingMode. The parameterless constructor
    /// sets nothing, so Name and Shortcut start null.
    /// </summary>
    [Serializable]
    [XmlSerializerAssembly("Core.XmlSerializers")]
    public class ShortcutDefinition
    {
        public ShortcutDefinition()
        {
        }

        public ShortcutDefinition(string name, string shortcut, ShortcutMappingMode mode)
        {
            this.Mode = mode;
            this.Shortcut = shortcut;
            this.Name = name;
        }

        [DefaultValue(ShortcutMappingMode.Default)]
        public ShortcutMappingMode Mode { get; set; }

        [DefaultValue("")]
        public string Shortcut { get; set; }

        [DefaultValue("")]
        public string Name { get; set; }
    }

    /// <summary>
    /// Terminal appearance and behaviour: search, bell, keypad, cursor, fonts, a 22-entry colour
    /// palette, logging, X11 forwarding and syntax-highlighting rules.
    /// </summary>
    [Serializable]
    [XmlSerializerAssembly("Core.XmlSerializers")]
    public class TerminalOption
    {
        /// <summary>
        /// Readonly backing list for SyntaxHighlightingItemArray. The list object itself is never
        /// replaced; only its contents change.
        /// </summary>
        private readonly List<SyntaxHighlightingItem> syntaxHighlightingItems = new List<SyntaxHighlightingItem>();

        /// <summary>
        ///     Initializes a new instance of the <see cref="TerminalOption" /> class.
        /// </summary>
        public TerminalOption()
        {
            // Each assignment here must match the property's DefaultValue. Booleans not assigned
            // (TextSearchIsCaseSensitive, FontIsBold, OverrideColors, OverrideFont) start false,
            // which matches their attributes.
            this.BellMode = TerminalBellMode.Beep;
            this.LogOverwriteMode = TerminalLogOverwriteMode.Ask;
            this.KeypadMode = TerminalKeypadMode.None;
            this.DisableKeypadMode = DefaultBoolean.Default;
            this.Font = string.Empty;
            this.FontHeight = 10;
            this.CursorType = TerminalCursorType.Line;
            this.CursorBlink = TerminalCursorBlink.Default;
            this.MouseClickMode = TerminalMouseClickMode.None;
            this.AlwaysAcceptFingerprint = DefaultBoolean.Default;
            this.ResetScrollOnDisplay = DefaultBoolean.DefaultOffOn;
            this.InteractiveAuthOnTerminal = DefaultBoolean.Default;
            this.ForceScrollHistory = DefaultBoolean.DefaultOffOn;
            this.TextSearchType = SSHTerminalSearchType.Include;
            this.TextSearchDirection = SSHTerminalSearchDirection.Down;
            // Colours are "#RRGGBB" hex strings. Six are default foreground, background and cursor
            // colours; the other sixteen are eight ANSI colours, each with a normal and a bold
            // shade.
            this.ColorDefaultForeground = "#BBBBBB";
            this.ColorDefaultBoldForeground = "#FFFFFF";
            this.ColorDefaultBackground = "#000000";
            this.ColorDefaultBoldBackground = "#555555";
            this.ColorCursorText = "#000000";
            this.ColorCursorColor = "#00FF00";
            this.ColorANSIBlack = "#000000";
            this.ColorANSIBlackBold = "#555555";
            this.ColorANSIRed = "#BB0000";
            this.ColorANSIRedBold = "#FF5555";
            this.ColorANSIGreen = "#00BB00";
            this.ColorANSIGreenBold = "#55FF55";
            this.ColorANSIYellow = "#BBBB00";
            this.ColorANSIYellowBold = "#FFFF55";
            this.ColorANSIBlue = "#0000BB";
            this.ColorANSIBlueBold = "#5555FF";
            this.ColorANSIMagenta = "#BB00BB";
            this.ColorANSIMagentaBold = "#FF55FF";
            this.ColorANSICyan = "#00BBBB";
            this.ColorANSICyanBold = "#55FFFF";
            this.ColorANSIWhite = "#BBBBBB";
            this.ColorANSIWhiteBold = "#FFFFFF";
            this.ShowToolbar = true;
            this.DoubleClickDelimiters = string.Empty;
            this.ErrorDisplayMode = DefaultBoolean.DefaultOffOn;
            this.DisconnectAction = TerminalDisconnectAction.Default;
            this.BackspaceKeyMode = TerminalBackspaceKeyMode.ASCII_DEL;
            this.EnableX11Forwarding = DefaultBoolean.Default;
            this.X11AuthorityFilePath = string.Empty;
            this.X11DisplayLocation = string.Empty;
            this.LogPath = string.Empty;
        }

        [DefaultValue(SSHTerminalSearchDirection.Down)]
        public SSHTerminalSearchDirection TextSearchDirection { get; set; }

        [DefaultValue(false)]
        public bool TextSearchIsCaseSensitive { get; set; }

        [DefaultValue(SSHTerminalSearchType.Include)]
        public SSHTerminalSearchType TextSearchType { get; set; }

        [DefaultValue(DefaultBoolean.Default)]
        public DefaultBoolean AlwaysAcceptFingerprint { get; set; }

        [DefaultValue(TerminalBackspaceKeyMode.ASCII_DEL)]
        public TerminalBackspaceKeyMode BackspaceKeyMode { get; set; }

        [DefaultValue(TerminalBellMode.Beep)]
        public TerminalBellMode BellMode { get; set; }

        [DefaultValue("#000000")]
        public string ColorANSIBlack { get; set; }

        [DefaultValue("#555555")]
        public string ColorANSIBlackBold { get; set; }

        [DefaultValue("#0000BB")]
        public string ColorANSIBlue { get; set; }

        [DefaultValue("#5555FF")]
        public string ColorANSIBlueBold { get; set; }

        [DefaultValue("#00BBBB")]
        public string ColorANSICyan { get; set; }

        [DefaultValue("#55FFFF")]
        public string ColorANSICyanBold { get; set; }

        [DefaultValue("#00BB00")]
        public string ColorANSIGreen { get; set; }

        [DefaultValue("#55FF55")]
        public string ColorANSIGreenBold { get; set; }

        [DefaultValue("#BB00BB")]
        public string ColorANSIMagenta { get; set; }

        [DefaultValue("#FF55FF")]
        public string ColorANSIMagentaBold { get; set; }

        [DefaultValue("#BB0000")]
        public string ColorANSIRed { get; set; }

        [DefaultValue("#FF5555")]
        public string ColorANSIRedBold { get; set; }

        [DefaultValue("#BBBBBB")]
        public string ColorANSIWhite { get; set; }

        [DefaultValue("#FFFFFF")]
        public string ColorANSIWhiteBold { get; set; }

        [DefaultValue("#BBBB00")]
        public string ColorANSIYellow { get; set; }

        [DefaultValue("#FFFF55")]
        public string ColorANSIYellowBold { get; set; }

        [DefaultValue("#00FF00")]
        public string ColorCursorColor { get; set; }

        [DefaultValue("#000000")]
        public string ColorCursorText { get; set; }

        [DefaultValue("#000000")]
        public string ColorDefaultBackground { get; set; }

        [DefaultValue("#555555")]
        public string ColorDefaultBoldBackground { get; set; }

        [DefaultValue("#FFFFFF")]
        public string ColorDefaultBoldForeground { get; set; }

        [DefaultValue("#BBBBBB")]
        public string ColorDefaultForeground { get; set; }

        [DefaultValue(TerminalCursorBlink.Default)]
        public TerminalCursorBlink CursorBlink { get; set; }

        [DefaultValue(TerminalCursorType.Line)]
        public TerminalCursorType CursorType { get; set; }

        [DefaultValue(DefaultBoolean.Default)]
        public DefaultBoolean DisableKeypadMode { get; set; }

        [DefaultValue(TerminalDisconnectAction.Default)]
        public TerminalDisconnectAction DisconnectAction { get; set; }

        [DefaultValue("")]
        public string DoubleClickDelimiters { get; set; }

        [DefaultValue(DefaultBoolean.Default)]
        public DefaultBoolean EnableX11Forwarding { get; set; }

        [DefaultValue(DefaultBoolean.DefaultOffOn)]
        public DefaultBoolean ErrorDisplayMode { get; set; }

        [DefaultValue("")]
        public string Font { get; set; }

        [DefaultValue(10)]
        public int FontHeight { get; set; }

        [DefaultValue(false)]
        public bool FontIsBold { get; set; }

        [DefaultValue(TerminalFontQuality.Default)]
        public TerminalFontQuality FontQuality { get; set; }

        [DefaultValue(DefaultBoolean.DefaultOffOn)]
        public DefaultBoolean ForceScrollHistory { get; set; }

        [DefaultValue(DefaultBoolean.Default)]
        public DefaultBoolean InteractiveAuthOnTerminal { get; set; }

        [DefaultValue(TerminalKeypadMode.None)]
        public TerminalKeypadMode KeypadMode { get; set; }

        [DefaultValue(TerminalLogOverwriteMode.Ask)]
        public TerminalLogOverwriteMode LogOverwriteMode { get; set; }

        [DefaultValue("")]
        public string LogPath { get; set; }

        [DefaultValue(TerminalMouseClickMode.None)]
        public TerminalMouseClickMode MouseClickMode { get; set; }

        [DefaultValue(false)]
        public bool OverrideColors { get; set; }

        [DefaultValue(false)]
        public bool OverrideFont { get; set; }

        [DefaultValue(DefaultBoolean.DefaultOffOn)]
        public DefaultBoolean ResetScrollOnDisplay { get; set; }

        [DefaultValue(true)]
        public bool ShowToolbar { get; set; }

        /// <summary>
        /// Exposes the list as an array so XmlSerializer can read and write the items through this
        /// property.
        /// </summary>
        public SyntaxHighlightingItem[] SyntaxHighlightingItemArray
        {
            // ToArray returns a new array on each read. Changing the returned array does not
            // change this option; assign the property again to store changes.
            get => this.syntaxHighlightingItems.ToArray();
            
            set
            {
                // Clearing before the null check makes an assigned null empty the list, instead of
                // keeping the old items.
                this.syntaxHighlightingItems.Clear();
                if (value == null)
                {
                    return;
                }

                this.syntaxHighlightingItems.AddRange(value);
            }
        }

        [DefaultValue(DefaultBoolean.Off)]
        public DefaultBoolean WarnOnMultilinePaste { get; set; }

        [DefaultValue("")]
        public string X11AuthorityFilePath { get; set; }

        [DefaultValue("")]
        public string X11DisplayLocation { get; set; }

        [DefaultValue(X11AuthenticationProtocol.MitMagicCookie1)]
        public X11AuthenticationProtocol X11Protocol { get; set; }

        /// <summary>
        /// Copies all 22 colour strings into a new TerminalColorList. Fonts and other settings are
        /// not included.
        /// </summary>
        public TerminalColorList GetColorList()
        {
            return new TerminalColorList()
            {
                ColorDefaultForeground = this.ColorDefaultForeground,
                ColorDefaultBoldForeground = this.ColorDefaultBoldForeground,
                ColorDefaultBackground = this.ColorDefaultBackground ,
                ColorDefaultBoldBackground = this.ColorDefaultBoldBackground,
                ColorCursorText = this.ColorCursorText,
                ColorCursorColor = this.ColorCursorColor,
                ColorANSIBlack = this.ColorANSIBlack,
                ColorANSIBlackBold = this.ColorANSIBlackBold,
                ColorANSIRed = this.ColorANSIRed,
                ColorANSIRedBold = this.ColorANSIRedBold,
                ColorANSIGreen = this.ColorANSIGreen,
                ColorANSIGreenBold = this.ColorANSIGreenBold,
                ColorANSIYellow = this.ColorANSIYellow,
                ColorANSIYellowBold = this.ColorANSIYellowBold,
                ColorANSIBlue = this.ColorANSIBlue,
                ColorANSIBlueBold = this.ColorANSIBlueBold,
                ColorANSIMagenta = this.ColorANSIMagenta,
                ColorANSIMagentaBold = this.ColorANSIMagentaBold,
                ColorANSICyan = this.ColorANSICyan,
                ColorANSICyanBold = this.ColorANSICyanBold,
                ColorANSIWhite = this.ColorANSIWhite,
                ColorANSIWhiteBold = this.ColorANSIWhiteBold
            };
        }

        /// <summary>
        /// Serializes this object to text and reports empty only when the result contains the
        /// self-closing "&lt;TerminalOption /&gt;" element, meaning nothing was written inside it.
        /// Whether a member counts as non-default therefore follows the serializer's DefaultValue
        /// comparisons, not a list kept in this method.
        /// </summary>
        public bool IsEmpty()
        {
            return SerializationManager.SaveObjectToString(this).Contains("<TerminalOption />");
        }

        /// <summary>
        /// Overwrites the same 22 colours that GetColorList reads. The values are copied without
        /// checking their format, and a null colorList throws on its first access.
        /// </summary>
        public void SetColorList(TerminalColorList colorList)
        {
            this.ColorDefaultForeground = colorList.ColorDefaultForeground;
            this.ColorDefaultBoldForeground = colorList.ColorDefaultBoldForeground;
            this.ColorDefaultBackground = colorList.ColorDefaultBackground;
            this.ColorDefaultBoldBackground = colorList.ColorDefaultBoldBackground;
            this.ColorCursorText = colorList.ColorCursorText;
            this.ColorCursorColor = colorList.ColorCursorColor;
            this.ColorANSIBlack = colorList.ColorANSIBlack;
            this.ColorANSIBlackBold = colorList.ColorANSIBlackBold;
            this.ColorANSIRed = colorList.ColorANSIRed;
            this.ColorANSIRedBold = colorList.ColorANSIRedBold;
            this.ColorANSIGreen = colorList.ColorANSIGreen;
            this.ColorANSIGreenBold = colorList.ColorANSIGreenBold;
            this.ColorANSIYellow = colorList.ColorANSIYellow;
            this.ColorANSIYellowBold = colorList.ColorANSIYellowBold;
            this.ColorANSIBlue = colorList.ColorANSIBlue;
            this.ColorANSIBlueBold = colorList.ColorANSIBlueBold;
            this.ColorANSIMagenta = colorList.ColorANSIMagenta;
            this.ColorANSIMagentaBold = colorList.ColorANSIMagentaBold;
            this.ColorANSICyan = colorList.ColorANSICyan;
            this.ColorANSICyanBold = colorList.ColorANSICyanBold;
            this.ColorANSIWhite = colorList.ColorANSIWhite;
            this.ColorANSIWhiteBold = colorList.ColorANSIWhiteBold;
        }
    }

    /// <summary>
    /// Name, visible position and width of one tree-list column.
    /// </summary>
    [Serializable]
    [XmlSerializerAssembly( "Core.XmlSerializers" )]
    public class TreeListColumnInfo
    {
        public TreeListColumnInfo()
        {
        }

        public TreeListColumnInfo( string name, int visibleIndex, int width )
        {
            Name = name;
            VisibleIndex = visibleIndex;
            Width = width;
        }

        public string Name { get; set; }

        public int VisibleIndex { get; set; }

        public int Width { get; set; }
    }

    /// <summary>
    /// Adds no members of its own and takes all matching rules and defaults from
    /// ClipboardConfigurationBase.
    /// </summary>
    [Serializable]
    [XmlSerializerAssembly( "RemoteDesktopManager.Core.XmlSerializers" )]
    public class ClipboardBlacklistConfiguration : ClipboardConfigurationBase
    {
        public ClipboardBlacklistConfiguration()
        {
        }
    }

    /// <summary>
    /// A rule that matches a process by name and, optionally, by command line. Each part has its
    /// own CompareMethod.
    /// </summary>
    [Serializable]
    [XmlSerializerAssembly( "RemoteDesktopManager.Core.XmlSerializers" )]
    public class ClipboardConfigurationBase
    {
        /// <summary>
        /// Empty strings rather than null let Matches call ToLower on ProcessName and CommandLine
        /// without throwing on a fresh instance.
        /// </summary>
        public ClipboardConfigurationBase()
        {
            Enabled = true;
            CommandLine = string.Empty;
            Description = string.Empty;
            ProcessName = string.Empty;
            CommandLineCompare = CompareMethod.Equals;
            ProcessNameCompare = CompareMethod.Equals;
        }

        [DefaultValue("")]
        public string CommandLine { get; set; }

        [DefaultValue(CompareMethod.Equals)]
        public CompareMethod CommandLineCompare { get; set; }

        /// <summary>
        /// Builds display text from the lowercased localized name of the compare method followed by
        /// the quoted value. For example, if the localized text for Contains is "Contains" and
        /// CommandLine is "run", the result is contains "run". An empty CommandLine gives an empty
        /// string.
        /// </summary>
        public string CommandLineDisplay
        {
            get
            {
                if (!string.IsNullOrEmpty(this.CommandLine))
                {
                    return $"{Managers.LocalizationManager.GetEnumText<CompareMethod>(this.CommandLineCompare).ToLower()} \"{this.CommandLine}\"";
                }


                return string.Empty;
            }
        }

        [DefaultValue("")]
        public string Description { get; set; }

        [DefaultValue(true)]
        public bool Enabled { get; set; }

        [DefaultValue("")]
        public string ProcessName { get; set; }

        [DefaultValue(CompareMethod.Equals)]
        public CompareMethod ProcessNameCompare { get; set; }

        /// <summary>
        /// Same pattern as CommandLineDisplay, applied to ProcessName and ProcessNameCompare.
        /// </summary>
        public string ProcessNameDisplay
        {
            get
            {
                if (string.IsNullOrEmpty(this.ProcessName) == false)
                {
                    return $"{Managers.LocalizationManager.GetEnumText<CompareMethod>(this.ProcessNameCompare).ToLower()} \"{this.ProcessName}\"";
                }

                return string.Empty;
            }
        }

        /// <summary>
        /// Checks in this order: a null process, then a disabled rule, then the process name, then
        /// the command line. The commandLine task is awaited only if the last check is reached.
        /// </summary>
        public bool Matches(Process process, Task<string> commandLine)
        {
            if (process == null)
            {
                return false;
            }

            // Ignore if we are disabled
            if (this.Enabled == false)
            {
                return false;
            }

            // Both sides are lowercased, so the comparison ignores case. For example, ProcessName
            // "Notepad" with Contains matches a process named "notepad++". With Contains, an empty
            // ProcessName matches every process.
            if(this.CompareValues(this.ProcessNameCompare, process.ProcessName.ToLower(), this.ProcessName.ToLower()) == false)
            {
                return false;
            }
            // If the process name matches but there is no command line, we are good
            if (string.IsNullOrEmpty(this.CommandLine))
            {
                // An empty CommandLine pattern accepts any command line, and the task is never
                // read.
                return true;
            }

            // Reading Result blocks the calling thread until the task completes. A faulted task
            // raises its exception here.
            return this.CompareValues(this.CommandLineCompare, commandLine.Result.ToLower(), this.CommandLine.ToLower()); ;
        }

        /// <summary>
        /// The first argument is the actual value and the second is the configured pattern. Equals
        /// and Contains compare ordinally; StartsWith and EndsWith with a string argument use the
        /// current culture.
        /// </summary>
        private bool CompareValues(CompareMethod compareMethod, string processProcessName, string processName)
        {
            switch (compareMethod)
            {
                case CompareMethod.Equals:
                    return processProcessName.Equals(processName);

                case CompareMethod.Contains:
                    return processProcessName.Contains(processName);

                case CompareMethod.StartWith:
                    return processProcessName.StartsWith(processName);

                case CompareMethod.EndWith:
                    return processProcessName.EndsWith(processName);

                // Any CompareMethod value not listed above never matches.
                default:
                    return false;
            }
        }
    }

    /// <summary>
    /// A clipboard rule that also carries a delay in milliseconds, 100 by default.
    /// </summary>
    [Serializable]
    [XmlSerializerAssembly( "RemoteDesktopManager.Core.XmlSerializers" )]
    public class ClipboardDelayConfiguration : ClipboardConfigurationBase
    {
        public ClipboardDelayConfiguration()
        {
            DelayInMilliseconds = 100;
            ShouldSerialize = false;
        }

        /// <summary>
        /// Chaining to this() runs the base defaults and sets the delay before the name and
        /// description are applied.
        /// </summary>
        public ClipboardDelayConfiguration(string processName, string description)
            : this()
        {
            ProcessName = processName;
            Description = description;
        }


        [DefaultValue(100)]
        public int DelayInMilliseconds { get; set; }

        /// <summary>
        /// XmlIgnore keeps this flag out of the XML, so it always reads false after
        /// deserialization.
        /// </summary>
        [XmlIgnore]
        public bool ShouldSerialize { get; set; }
    }

    /// <summary>
    /// Pairs a connection Guid with a hash string.
    /// </summary>
    [Serializable]
    public class EventHash
    {
        public Guid ConnectionGuid { get; set; }

        public string Hash { get; set; }
    }
}
