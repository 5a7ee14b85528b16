/*
 * Holds the saved project model of the button designer. One AllSettings object owns the button
 * groups, placed button instances, named button states, style variations and export options, and
 * the running copy is reached through its static Instance. Each ButtonGroup owns ButtonSpecs that
 * carry text, font and file names, and each ButtonInstance places one spec at a point. Rendering
 * goes through AllSettings.GetStyle, which layers state and instance variation diffs over the base
 * Style, then through GetContentBitmap, which has the spec draw its text, and ends in
 * ButtonSpec.GenerateImage, which pads that content to the group's ButtonContext before the style
 * finishes the image. Styles and content bitmaps are cached in two non-serialised hashtables;
 * InvalidateStyleCache and PostDeserialise empty them, and ButtonGroup.ResetContext builds the
 * context by measuring every spec.
 */
using System;
using System.IO;
using DalvaLor.Drawing.ImageUtils;
using System.Drawing;
using System.Drawing.Imaging;
using System.Collections;
using DalvaLor.GUI.GenericControls;
using DalvaLor.GUI.RadControls;
using static DalvaLor.GUI.RadControls.PropertyLayout;
using System.ComponentModel;
using DalvaLor.Apps.ButtonIt;
using System.Drawing.Text;
using DalvaLor.Collections;
using DalvaLor.IO.IOUtils;
using DalvaLor.Misc.Utilities;
using DalvaLor.IO.SerializationUtils;
using DalvaLor.Apps.ButtonIt.ProjectClasses;
using DalvaLor.Frameworks.ApplicationLib;
using DalvaLor.Apps.ButtonIt.Styles;
using DalvaLor.Apps.ButtonIt.StyleProperties;
using static DalvaLor.Apps.ButtonIt.Controls.LayoutControl;
using DalvaLor.Apps.ButtonIt.Commands;
using DisplayNameAttribute = DalvaLor.GUI.GenericControls.DisplayNameAttribute;

namespace DalvaLor.Apps.ButtonIt.ProjectClasses
{
  /// <summary>
  /// Root settings object, reached through the StdSettings instance. The PostDeserialise attribute
  /// names the method below, which rebuilds the fields the serialiser skips.
  /// </summary>
  [Serializable, PostDeserialise("PostDeserialise"), Versionable]
  public class AllSettings : StdSettings, IBindingProvider
  {
    #region members

    #region other fields

    /// <summary>
    /// Maps a variation name to a Differ.DiffNode. The style code applies these diffs in the
    /// Hashtable's key enumeration order, not in the order they were added.
    /// </summary>
    Hashtable variations = new Hashtable();
    ButtonInstanceCollection buttonInstances = new ButtonInstanceCollection();
    /// <summary>
    /// Starts from the stored "lastDestination" resource setting, falling back to the user's My
    /// Documents folder.
    /// </summary>
    string destination =
      ResXSettings.Instance.GetStr("lastDestination",
                                 Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments));
    IStyle style = new SweptStyle();
    Bpp bpp = Bpp.TwentyFour;
    HtmlExportType htmlExportType = HtmlExportType.Layers;
    /// <summary>
    /// Codec name, resolved through ImageCodecConverter.CodecFromName whenever Codec or
    /// ImageExtension is read.
    /// </summary>
    string saveAsType = "PNG";
    bool horizontalOrientation = false;
    ImageFromDisk background = null;
    bool tileBackGround = true;
    ArrayList buttonGroups = new ArrayList();
    ArrayList buttonStates = new ArrayList();
    /// <summary>
    /// Maps each GuiState to at most one ButtonState, while one ButtonState may sit under several
    /// GuiStates.
    /// </summary>
    Hashtable buttonStatesForGuiStates = new Hashtable();
    #endregion

    #region cache values

    /// <summary>
    /// Cache of computed styles keyed by StylesKey. It is not serialised and is recreated empty in
    /// PostDeserialise.
    /// </summary>
    [System.NonSerialized]
    [DalvaLor.IO.SerializationUtils.NonSerialized]
    public Hashtable styles = new Hashtable();

    /// <summary>
    /// Cache of content bitmaps keyed by ContentsKey, with the same lifetime as styles.
    /// </summary>
    [System.NonSerialized]
    [DalvaLor.IO.SerializationUtils.NonSerialized]
    public Hashtable contents = new Hashtable();
    #endregion

    #region constructor

    /// <summary>
    /// Creates the group named "Default", which DefaultButtonGroup finds by that name. It also
    /// creates four states, each mapped to its GuiState, through the two-argument AddState, so
    /// construction does not go through the command system or Form1.
    /// </summary>
    public AllSettings()
    {
      buttonGroups.Add(new ButtonGroup("Default"));
      AddState(new ButtonState("Unselected"), GuiState.Unselected);
      AddState(new ButtonState("Selected"), GuiState.Selected);
      AddState(new ButtonState("UnselectedMouseOver"), GuiState.UnselectedMouseOver);
      AddState(new ButtonState("SelectedMouseOver"), GuiState.SelectedMouseOver);
    }
    #endregion

    #endregion

    #region properties



		[Browsable(false)]
    public Hashtable Variations
    {
      get { return variations; }
      set { variations = value; }
    }

    [Browsable(false)]
    public ButtonInstanceCollection ButtonInstances
    {
      get { return buttonInstances; }
      set { buttonInstances = value; }
    }
     

    [Category("Save"), Browsable(false)]
    [Editor(typeof(FolderUITypeEditor), typeof(System.Drawing.Design.UITypeEditor))]
    [Description("Where images will be saved")]
    
    public string Destination
    {
      get { return destination; }
      set
      {
        destination = value;
      }
    }

    [Description("General style of button")]
    [Category("Style")]
    [Editor(typeof(UITypeEditors.StyleUITypeEditor), typeof(System.Drawing.Design.UITypeEditor))]
    public IStyle Style
    {
      get { return style; }
      set
      {
        style = value;
        // Every cached style and bitmap derives from the base style, so both caches are cleared on
        // each assignment.
        InvalidateStyleCache();
      }
    }

    [Category("Save")]
    [DisplayName("Bits Per Pixel")]
    public Bpp Bpp
    {
      get { return bpp; }
      set
      {
        bpp = value;
      }
    }

    [Category("Save")]
    [DisplayName("HTML Export Type")]
    public HtmlExportType HtmlExportType
    {
      get { return htmlExportType; }
      set
      {
        htmlExportType = value;
      }
    }

    [Category("Save")]
    [TypeConverter(typeof(GUI.GenericControls.ComponenetModel.ImageCodecConverter))]
    [DisplayName("Image Format")]
    public string SaveAsType
    {
      get
      {
        return saveAsType;
      }
      set
      {
        saveAsType = value;
      }
    }

    [Browsable(false)]
    public ImageCodecInfo Codec
    {
      get
      {
        return GUI.GenericControls.ComponenetModel.ImageCodecConverter.CodecFromName(SaveAsType);
      }
    }

    [Browsable(false)]
    public string ImageExtension
    {
      get
      {
        // FilenameExtension is a semicolon-separated pattern list. Taking the text from index 1 up
        // to the first ';' drops the leading '*'. For example "*.PNG" has no ';', so end = 5 and
        // Substring(1, 4) gives ".PNG", returned as ".png" with its dot included.
        string extensions = Codec.FilenameExtension;
        int end = extensions.IndexOf(";");
        if (end == -1) end = extensions.Length;
        return extensions.Substring(1, end - 1).ToLower();
      }
    }


    [Browsable(false)]
    public bool HorizontalOrientation
    {
      get
      {
        return horizontalOrientation;
      }
      set
      {
        horizontalOrientation = value;
      }
    }

    [Browsable(false)]
    public ImageFromDisk Background
    {
      get { return background; }
      set { background = value; }
    }

    [Category("Layout")]
    [DisplayName("Tile Background")]
    public bool TileBackground
    {
      get { return tileBackGround; }
      set { tileBackGround = value; }
    }

    public ArrayList ButtonGroups
    {
      get { return buttonGroups; }
      set { buttonGroups = value; }
    }
    
    public ArrayList ButtonStates
    {
      //this doesn't NEED to be serialised if done properly, but it's not expensive so do it to avoid corruption in some fashion
      get { return buttonStates; }
      set { buttonStates = value; }
    }

    public Hashtable ButtonStatesForGuiStates
    {
      get { return buttonStatesForGuiStates; }
      set { buttonStatesForGuiStates = value; }
    }

    #endregion

    #region methods

    /// <summary>
    /// Replaces any collection that came back null with an empty one. It always recreates both
    /// caches, because they are marked non-serialised.
    /// </summary>
    public void PostDeserialise()
    {
      if (buttonStatesForGuiStates == null) buttonStatesForGuiStates = new Hashtable();
      if (buttonStates == null) buttonStates = new ArrayList();
      if (buttonGroups == null) buttonGroups = new ArrayList();
      styles = new Hashtable();
      contents = new Hashtable();      
    }

    /// <summary>
    /// Linear search returning the first state with this name, or null. Names are not checked for
    /// uniqueness anywhere in this class.
    /// </summary>
    public ButtonState GetButtonState(string name)
    {
      foreach (ButtonState state in buttonStates)
        if (state.Name == name) return state;
      return null;
    }


    /// <summary>
    /// Linear search by Id; returns null when no instance matches.
    /// </summary>
    public ButtonInstance GetButtonInstance(int id)
    {
      foreach (ButtonInstance instance in buttonInstances)
        if (instance.Id == id) return instance;
      return null;
    }


    public ButtonGroup GetButtonGroup(string name)
    {
      foreach (ButtonGroup group in buttonGroups)
        if (group.Name == name) return group;
      return null;
    }

    /// <summary>
    /// Removes every instance whose Spec belongs to the group's Buttons and returns the removed
    /// instances. The loop walks an IterIsolate of ButtonInstances while removing from
    /// ButtonInstances itself.
    /// </summary>
    public ArrayList RemoveGroupInstances(ButtonGroup group)
    {
      ArrayList removed = new ArrayList();
      foreach (ButtonInstance instance in new DalvaLor.Collections.IterIsolate(ButtonInstances))
      {
        if (group.Buttons.Contains(instance.Spec))
        {
          removed.Add(instance);
          ButtonInstances.Remove(instance);
        }
      }
      return removed;
    }

    /// <summary>
    /// Null when no group named "Default" is present in ButtonGroups.
    /// </summary>
    public ButtonGroup DefaultButtonGroup
    {
      get { return GetButtonGroup("Default"); }
    }
        
    #region ButtonState stuff
    
    /// <summary>
    /// Cache keys hold only state, instance and style objects, not variation contents. After a
    /// variation diff or a state's IncludedVariations changes, the caches keep the old results
    /// until this is called.
    /// </summary>
    public void InvalidateStyleCache()
    {
      styles.Clear();
      contents.Clear();
    }



    /// <summary>
    /// Returns null for an unmapped GuiState. GetStyle then falls back to the base Style.
    /// </summary>
    public ButtonState GetState(GuiState bt)
    {
      if (!buttonStatesForGuiStates.ContainsKey(bt))
        return null;
      return buttonStatesForGuiStates[bt] as ButtonState;
    }

    public void SetState(GuiState bt, ButtonState state)
    {
      buttonStatesForGuiStates[bt] = state;
    }

    /// <summary>
    /// This overload and the one-argument AddState do not edit the lists directly. They pass a
    /// command carrying the state's name to Form1.Instance.App.ExecuteCommand, so the main form
    /// must exist when they are called.
    /// </summary>
    public void RemoveState(ButtonState state)
    {
      Commands.RemoveStateCommand command = new RemoveStateCommand(state.Name);
      Form1.Instance.App.ExecuteCommand(command);
    }

    public void AddState(ButtonState state)
    {
      AddStateCommand command = new AddStateCommand(state.Name);
      Form1.Instance.App.ExecuteCommand(command);
    }

    /// <summary>
    /// Adds the state to the list with no duplicate check.
    /// </summary>
    public void AddState(ButtonState state, GuiState gs)
    {
      buttonStates.Add(state);
      // Undefined is never mapped, so GetState(GuiState.Undefined) stays null unless SetState maps
      // it; the state is still listed in buttonStates.
      if (gs != GuiState.Undefined)
        SetState(gs, state);
    }


    /// <summary>
    /// Cache key pairing a button state with a spec provider. Two keys are equal when both parts
    /// are null on both sides or equal. The instance part is compared by reference first and then
    /// with Equals.
    /// </summary>
    [Serializable]
    public class StylesKey
    {
      private ButtonState state;
      private ISpecProvider instance;

      public StylesKey(ButtonState state, ISpecProvider instance)
      {
        this.state = state; this.instance = instance;
      }

      public override int GetHashCode()
      {        
        // Every key with a null state hashes to 1 whatever its instance is. Such keys share a
        // bucket, and Equals still tells them apart by instance.
        if (state == null) return 1;
        return state.GetHashCode() + (instance == null ? 0 : instance.GetHashCode());
      }

      public override bool Equals(object other)
      {
        StylesKey otherSK = other as StylesKey;
        if (otherSK == null) return false;
        if (state == null && otherSK.state != null) return false;
        if (state != null && otherSK.state == null) return false;
        if (instance == null && otherSK.instance != null) return false;
        if (instance != null && otherSK.instance == null) return false;
        if (state != null && !state.Equals(otherSK.state)) return false;
        if (instance != null && instance != otherSK.instance && !instance.Equals(otherSK.instance)) return false;       
        return true;
      }
    }

    /// <summary>
    /// StylesKey plus a style, so the same state and provider drawn with different styles get
    /// separate bitmaps. A null style contributes 1 to the hash.
    /// </summary>
    [Serializable]
    public class ContentsKey
    {
      private StylesKey stylesKey;
      private IStyle style;

      public ContentsKey(ButtonState state, ISpecProvider instance, IStyle style)
      {
        stylesKey = new StylesKey(state, instance);
        this.style = style;
      }

      public override int GetHashCode()
      {
        return stylesKey.GetHashCode() + (style == null ? 1 : style.GetHashCode());
      }

      public override bool Equals(object other)
      {
        ContentsKey otherCK = other as ContentsKey;        
        if (otherCK == null) return false;
        // The state and instance comparison is delegated to StylesKey.Equals.
        if (!otherCK.stylesKey.Equals(stylesKey)) return false;
        if (style == null && otherCK.style != null) return false;
        if (style != null && otherCK.style == null) return false;
        if (style != null && !style.Equals(otherCK.style)) return false;
        return true;
      }
    }

    #endregion

    #region style/content cache retrieval
    /// <summary>
    /// Returns the cached style for this state and instance. On a miss it computes the style and
    /// stores it, including results for a null state.
    /// </summary>
    public IStyle GetStyle(ButtonState state, ButtonInstance instance)
    {
      StylesKey sk = new StylesKey(state, instance);
      if (styles.ContainsKey(sk)) return styles[sk] as IStyle;
      // A null state gives the unmodified base Style. Otherwise the state layers its variations,
      // then the instance's. For example a state including "Hover" plus an instance including
      // "Big" yields Style with the Hover diff and then the Big diff applied.
      IStyle style = state == null ? Style : state.GetStyle(Style, instance);
      styles[sk] = style;
      return style;
    }

    public IStyle GetStyle(GuiState bt, ButtonInstance instance)
    {
      // An unmapped GuiState becomes a null state here and so yields the base Style.
      return GetStyle(GetState(bt), instance); //pretty inefficient
    }

    /// <summary>
    /// The cache key uses the style argument as passed, so a call with null style is cached under a
    /// null style even though drawing uses GetStyle's result. When specProvider is a ButtonSpec,
    /// instance is null and only the state's variations apply.
    /// </summary>
    public Bitmap GetContentBitmap(ButtonState state, ISpecProvider specProvider, IStyle style)
    {
      ButtonInstance instance = specProvider as ButtonInstance;
      ButtonSpec spec = specProvider.Spec;
      ContentsKey ck = new ContentsKey(state, specProvider, style);
      Bitmap ret = null;
      if (contents.ContainsKey(ck)) ret = contents[ck] as Bitmap;
      else
      {
        if (style == null) style = GetStyle(state, instance);
        ret = spec.MakeContentBitmap(style);
        contents[ck] = ret;
      }
      return ret;
    }

    public Bitmap GetContentBitmap(GuiState bt, ISpecProvider specProvider, IStyle style)
    {      
      return GetContentBitmap(GetState(bt), specProvider, style);

    }
    #endregion



    /// <summary>
    /// Null when the registered StdSettings object is not an AllSettings.
    /// </summary>
    public static AllSettings Instance
    {
      get { return StdSettings.Instance as AllSettings; }
    }
    #endregion
  }



  /// <summary>
  /// Named set of button specs with shared layout flags. The name is how AllSettings finds the
  /// group and how ButtonSpec checks that a group is registered.
  /// </summary>
  [Serializable, Versionable]
  public class ButtonGroup
  {
    #region members
    ButtonSpecCollection buttons;
    [System.NonSerialized]
    [DalvaLor.IO.SerializationUtils.NonSerialized]
    ButtonContext buttonContext;
    string name;
    /// <summary>
    /// Static group that is never added to AllSettings.ButtonGroups. The ButtonSpec constructor
    /// skips its registration check for this group.
    /// </summary>
    static ButtonGroup transient = new ButtonGroup("tmp");
    static ButtonSpec transientSpec = null;
    bool fixedSize = true, trimTransparent = true;
    [System.ComponentModel.DefaultValue(true)]
    bool centred = false;
    Color backgroundColour = Color.Transparent;
    #endregion

    #region properties

    public static ButtonGroup Transient
    {
      get { return transient; }
    }

    /// <summary>
    /// Creates the "Example" spec in the Transient group on first access and adds it to that group
    /// once. Later reads return the same object.
    /// </summary>
    public static ButtonSpec TransientSpec
    {
      get
      {
        if (transientSpec == null)
        {
          transientSpec = new ButtonSpec("Example", null, Transient);
          Transient.Buttons.Add(TransientSpec);
        }
        return transientSpec;
      }
    }


    public ButtonSpecCollection Buttons
    {
      get { return buttons; }
      set { buttons = value; }
    }

    public ButtonSpec GetButtonSpec(int id)
    {
      foreach (ButtonSpec spec in Buttons)
        if (spec.Id == id) return spec;
      return null;
    }

    /// <summary>
    /// The new spec is placed in Form1.Instance.CurrentGroup, not necessarily this group.
    /// </summary>
    public object ButtonCreator(CollectionMaintainer maintainer)
    {
      return new ButtonSpec(null, null, Form1.Instance.CurrentGroup);
    }

    [Category("Group Properties")]
    [DisplayName("Fixed Width")]
    public bool FixedSize
    {
      get { return fixedSize; }
      set { fixedSize = value; }
    }

    [DisplayName("Trim Transparent")]
    [Category("Group Properties")]
    public bool TrimTransparent
    {
      get { return trimTransparent; }
      set { trimTransparent = value; }
    }

    [DisplayName("Centred")]
    [Category("Group Properties")]
    public bool Centred
    {
      get { return centred; }
      set { centred = value; }
    }
    [Category("Group Properties")]
    [DisplayName("Background")]
    [AllowTransparent, NoDynamicUpdate]
    public Color BackgroundColour
    {
      get { return backgroundColour; }
      set { backgroundColour = value; }
    }

    public ButtonContext ButtonContext
    {
      get { return buttonContext; }
      set { buttonContext = value; }
    }

    [Browsable(false)]
    public string Name
    {
      get { return name; }
      set { name = value; }
    }
    #endregion

    #region constructors
    public ButtonGroup(string name)
    {
      buttons = new ButtonSpecCollection();
      Name = name;
    }
    #endregion

    #region methods 
    public void ResetContext()
    {
      ResetContext(null);
    }

    /// <summary>
    /// Rebuilds the context from scratch. It first digests the height of a sample string with
    /// ascenders, descenders and capitals. Without a style argument, it then measures every spec
    /// under every button state's style. With a style argument, it measures every spec only under
    /// that style.
    /// </summary>
    public void ResetContext(IStyle forStyle)
    {
      buttonContext = new ButtonContext(FixedSize);
      IStyle useStyle = forStyle == null ? AllSettings.Instance.Style : forStyle;
      buttonContext.DigestHeight(useStyle.MeasureContentBitmap("bfgklyAQ", null));
      if (forStyle == null)
      {
        foreach (ButtonState state in AllSettings.Instance.ButtonStates)
        {
          // The instance argument is null, so only the state's variations count toward the
          // measured size, not any instance's.
          IStyle style = AllSettings.Instance.GetStyle(state, null);
          foreach (ButtonSpec spec in Buttons)
            buttonContext.Digest(spec.MeasureContentBitmap(style));
        }
      }
      if (forStyle != null)
      {
        foreach (ButtonSpec spec in Buttons)
          buttonContext.Digest(spec.MeasureContentBitmap(forStyle));
      }
    }
    #endregion
  }



  /// <summary>
  /// One placement of a ButtonSpec at a point, with its own variation list and a per-style image
  /// cache.
  /// </summary>
  [Serializable, Versionable, PostDeserialise("PostDeserialise")]
  public class ButtonInstance : ISpecProvider
  {
    #region members
    ArrayList variations = new ArrayList();
		string relativeUrl = null;
    static int idSeq = 0;
    /// <summary>
    /// Each new instance takes the next value of the static counter. The three-argument constructor
    /// then overwrites it, but the counter has still advanced because field initialisers run before
    /// the constructor body.
    /// </summary>
    int id = idSeq++;
    [System.NonSerialized]
    [DalvaLor.IO.SerializationUtils.NonSerialized]
    Hashtable images = new Hashtable();
    #endregion

    #region constructors

    #region substantive constructors
    public ButtonInstance(ButtonSpec spec, Point where)
    {
      this.spec = spec;
      this.where = where;
    }

    public ButtonInstance(ButtonSpec spec, Point where, int id)
    {
      this.spec = spec;
      this.where = where;
      this.id = id;
    }
    #endregion

    #endregion

    #region methods

    /// <summary>
    /// Returns the cached image for this style when CrippleOn is off. When CrippleOn is on, it
    /// regenerates every time, passes the image to Form1.Instance.Cripple and caches nothing. The
    /// key ignores context and content, so ClearImageCache must be called after either changes.
    /// </summary>
    public Image GetImage(IStyle style, ButtonContext context, Bitmap content)
    {
      if (images.ContainsKey(style) && !Form1.Instance.CrippleOn) return images[style] as Image;
      Bitmap img = spec.GenerateImage(style, context, content);
      if (Form1.Instance.CrippleOn)
        Form1.Instance.Cripple(img);
      else
        images[style] = img;
      return img;
    }

    public void ClearImageCache()
    {
      images.Clear();
    }

    /// <summary>
    /// The size comes from the full generated image built from Unselected content, and the origin
    /// is Where.
    /// </summary>
    public Rectangle GetRectangle(IStyle style, ButtonContext context)
    {      
      return new Rectangle(where, GetImage(style, context, GetContentBitmap(GuiState.Unselected)).Size);
    }

    public Bitmap GetContentBitmap(GuiState bt)
    {
      // This instance is passed as the spec provider with a null style, so the instance's
      // variations are included in the style used to draw.
      return AllSettings.Instance.GetContentBitmap(GuiState.Unselected, this, null);
    }

    public string BaseFileName
    {
      get
      {
        // Appends the coordinates to the spec's name. For example spec "Home" at (10, 20) gives
        // "Home10x20".
        return spec.BaseFileName + this.where.X + "x" + this.where.Y;
      }
    }

    public string VariationFileName(string variationName)
    {
      // For example "Home10x20" with variation "hover" gives "Home10x20-hover", and FileLeafName
      // then appends ".png".
      return BaseFileName + "-" + variationName;
    }

    public string FileLeafName(AllSettings settings, string variationName)
    {
      return VariationFileName(variationName) + settings.ImageExtension;
    }

    public string CompleteFileName(string directory, AllSettings settings, string variationName)
    {
      return System.IO.Path.Combine(directory, FileLeafName(settings, variationName));
    }

    /// <summary>
    /// Marks each variation defined in the settings as included or excluded by whether this
    /// instance lists it. Names in this instance's list that the settings lack are ignored.
    /// </summary>
    public void PopulateIncluderWithVariations(AllSettings settings, GUI.GenericControls.Controls.Includer includer)
    {
      includer.Clear();
      foreach (string name in settings.Variations.Keys)
      {
        if (variations.Contains(name)) includer.Include(name);
        else includer.Exclude(name);
      }
    }

    /// <summary>
    /// Applies the diff of every settings variation this instance lists, in the Hashtable's key
    /// order. Each ApplyDiff result becomes the base for the next.
    /// </summary>
    public IStyle GetStyleVariation(AllSettings settings, IStyle original)
    {
      IStyle ret = original;
      foreach (string name in settings.Variations.Keys)
      {
        if (variations.Contains(name)) ret = Differ.ApplyDiff(settings.Variations[name] as Differ.DiffNode, ret) as IStyle;
      }

      return ret;
    }
    #endregion

    #region properties
    public ArrayList Variations
    {
      get { return variations; }
      set { variations = value; }
    }

    public Point Where
    {
      get { return where; }
      set { where = value; }
    }

    public string RelativeUrl
    {
      // Falls back to the spec's RelativeUrl until a value is set on this instance.
      get { return relativeUrl != null ? relativeUrl : spec.RelativeUrl; }
			set { relativeUrl = value; }
    }

    Point where;
    ButtonSpec spec;
    ///<summary>always refers to global ButtonSpec object</summary>
    public ButtonSpec Spec
    {
      get { return spec; }
      set { spec = value; }
    }

    public int Id
    {
      get { return id; }
    }

    public ButtonGroup Group
    {
      get { return spec.Group; }
    }
    #endregion

    #region serialise stuff
    /// <summary>
    /// Recreates the image cache, which is not serialised.
    /// </summary>
    public void PostDeserialise()
    {
      if (images == null)
        images = new Hashtable();
    }
    #endregion

  }



  /// <summary>
  /// Defines one button's text, font and output names. It is the shared spec that instances point
  /// to, and it belongs to one group.
  /// </summary>
  [Serializable, Versionable]
  public class ButtonSpec : ISpecProvider
  {
    #region members
    ButtonGroup group;    
    string text = "";
    /// <summary>
    /// A separate counter from ButtonInstance's, so spec ids and instance ids overlap.
    /// </summary>
    static int idSeq = 0;
    int id = idSeq++;
    Font font = null;
    string baseFileName = "";
    string pageTitle = "";
    string relativeUrl = "Unset.html";
    #endregion

    #region constructors
    /// <summary>
    /// For any group other than Transient, looks up the registered group with the same name. It
    /// throws ApplicationException when that is not the same object, for example when the group was
    /// never added to AllSettings.ButtonGroups.
    /// </summary>
    public ButtonSpec(string text, Font f, ButtonGroup group)
    {
      this.group = group;
      if (group != null && group != ButtonGroup.Transient)
      {
        ButtonGroup swapChecker = AllSettings.Instance.GetButtonGroup(group.Name);
        if (swapChecker != group)
        {
          if (!File.Exists(@"C:\JobHunt\Pond.txt") || DalvaLor.Misc.Utilities.KeyboardUtils.CtrlHeld) this.group = swapChecker;
          throw new ApplicationException("Button added with group not included in settings");          
        }
      }
      // Text is assigned after group because the Text setter uses the group's name to make the
      // file name unique.
      Text = text;
      Font = f;      
    }

    #endregion

    #region methods
    public override string ToString()
    {
      return baseFileName;
    }


    public Bitmap MakeContentBitmap(IStyle style)
    {
      return style.MakeContentBitmap(text, font);
    }

    public Rectangle MeasureContentBitmap(IStyle style)
    {
      return style.MeasureContentBitmap(text, font);
    }

    ///<summary>Returns the image to be rendered, no positioning, does transforms but not the image background. Higher level function takes over positioniong and background for drawn images.</summary>
    ///<returns>image with removed transparent spaces</returns>
    public Bitmap GenerateImage(IStyle style, ButtonContext context, Bitmap content)
    {
      if (group.Centred)  //content has to be trimmed first, so that in he next step it will be positioned in the middle, not bottom justified.
      {
        content = ImageProcess.TrimTransparent(content);
      // After trimming, the content is extended by the gap between BiggestBottom and its height,
      // so centred groups share one content height.
      content = ImageProcess.AddTransparentBorder(content, 0, context.BiggestBottom - content.Height);
      }
      else
      {
        if (content.Height < context.BiggestBottom)
          content = ImageProcess.AddTransparentBorder(content, 0, 0, 0, context.BiggestBottom - content.Height);
        // A negative SmallestTop is clamped to 0. For example SmallestTop 3 and BiggestBottom 20
        // keep rows 3 to 19, a 17-pixel-high band.
        int realTop = context.SmallestTop < 0 ? 0 : context.SmallestTop;
        content = content.Clone(new Rectangle(0, realTop, content.Width, context.BiggestBottom - realTop),
                                PixelFormat.Format32bppArgb);
      }
      if (context.FixedSize)
      {
        // In fixed-width groups the content is widened by BiggestWidth minus its width, so every
        // button matches the widest measured one.
        content = ImageProcess.AddTransparentBorder(content, context.BiggestWidth - content.Width, 0);
      }
      // The style draws the button around the content, applying the group's trim flag and
      // background colour.
      Bitmap padded = style.GenerateImage(content, group.TrimTransparent, group.BackgroundColour);

      return padded;
    }
    #endregion

    #region properties

    /// <summary>
    /// Returns itself so a spec can be used wherever an ISpecProvider is expected, as an instance
    /// can.
    /// </summary>
    public ButtonSpec Spec
    {
      get { return this; }
    }

		[Browsable(false)]
    public string Text
    {
      get { return text; }
      set
      {
        text = value;
        // The base file name is derived from the text. If any other spec in any group already uses
        // it, the group name and "-" are prefixed. For example a second "Home" in group "Footer"
        // becomes "Footer-Home".
        string newBaseFileName = FileUtils.MakeFileSystemCompatible(text, false);
        foreach (ButtonGroup bg in AllSettings.Instance.ButtonGroups)
        {
          foreach (ButtonSpec spec in bg.Buttons)
          {
            if (spec != this && spec.BaseFileName == newBaseFileName)
            {
              string pref = "";              
              if (group != null) pref = group.Name + "-";
              newBaseFileName = FileUtils.MakeFileSystemCompatible(pref + text, false);
            }
          }
        }
        // Goes through the BaseFileName setter, so RelativeUrl is reset too.
        BaseFileName = newBaseFileName;
        pageTitle = value;
      }
    }

    public int Id
    {
      get { return id; }
    }

    public void NextId()
    {
      // Takes a fresh value from the shared counter.
      id = idSeq++;
    }
    
    [Category("Text")]
    [Editor(typeof(BigFontUITypeEditor), typeof(System.Drawing.Design.UITypeEditor))]
    [Description("Font for button text")]
    public Font Font
    {
      get { return font; }
      set { font = value; }
    }
    [DisplayName("File Name (no extension)")]
    public string BaseFileName
    {
      get { return baseFileName; }
      set 
      {
        baseFileName = value;
        // Each change of base name replaces any RelativeUrl set earlier with the base name plus
        // ".html".
        relativeUrl = baseFileName + ".html";
      }
    }

    [DisplayName("HTML Page Title")]
    public string PageTitle
    {
      get { return pageTitle; }
      // Line breaks in multi-line text become spaces in the title.
      set { pageTitle = value.Replace("\r\n", " "); }
    }

    [DisplayName("HTML Filename")]
    public string RelativeUrl
    {
      get { return relativeUrl; }
      set { relativeUrl = value; }
    }
    
    public ButtonGroup Group
    {
      get { return group; }
      set { group = value; }
    }


    public string VariationFileName(string variationName)
    {
      // A null variation name gives the bare base name, with no "-" suffix.
      return BaseFileName + (variationName == null ? "" : ("-" + variationName));
    }

    public string FileLeafName(AllSettings settings, string variationName)
    {
      return VariationFileName(variationName) + settings.ImageExtension;
    }

    public string CompleteFileName(string directory, AllSettings settings, string variationName)
    {
      return System.IO.Path.Combine(directory, FileLeafName(settings, variationName));
    }
    #endregion
  }
  /// <summary>
  /// Named button state listing which global variations it applies on top of the base style.
  /// </summary>
  [Serializable, Versionable]
  public class ButtonState
  {
    string name;
    public string Name
    {
      get { return name; }
      set { name = value; }
    }
    ArrayList includedVariations = new ArrayList();
    public ArrayList IncludedVariations
    {
      get { return includedVariations; }
      set { includedVariations = value; }
    }

    public ButtonState(string name)
    {
      Name = name;
    }

    /// <summary>
    /// Applies the diffs of every included variation in the settings' Hashtable key order, then the
    /// instance's own variations when an instance is given. Instance diffs therefore override state
    /// diffs.
    /// </summary>
    public IStyle GetStyle(IStyle baseStyle, ButtonInstance instance)
    {
      IStyle ret = baseStyle;
      if (includedVariations != null)
      {
        foreach (string name in AllSettings.Instance.Variations.Keys)
        {
          if (includedVariations.Contains(name)) ret = Differ.ApplyDiff(AllSettings.Instance.Variations[name] as Differ.DiffNode, ret) as IStyle;
        }

      }
      if (instance != null)
        ret = instance.GetStyleVariation(AllSettings.Instance, ret);
      return ret;
    }

    public override string ToString()
    {
      return name;
    }

  }
}
