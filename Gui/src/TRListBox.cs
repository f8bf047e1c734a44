/*
 * Shows a tree-like list of organizations, traffic requestors, endpoints and info rows as
 * owner-painted rows, each indented by its depth, with a status symbol, a background tinted by
 * reputation and an outline that fades as traffic goes quiet. OnPaint replaces the native drawing:
 * for each visible row it calls xDrawItem, which sets the shared _orgIndent and hands the item to
 * a per-type Draw method. Mouse input runs from eMouseDown, which either raises an event at once
 * or records the pressed requestor, to eMouseUp, which calls eMouseClick only if the release lands
 * on the same requestor. Colors come from a ColorScheme through SetColors, and block status is
 * read from App.Instance.
 */
using System;
using System.Drawing;
using System.Drawing.Text;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Linq;
using TtcCommon;

namespace Gui
{
/// <summary>
/// Items may be of mixed types, and every handler branches on the runtime type of Items[index], so
/// adding a new row type means touching both xDrawItem and eMouseDown.
/// </summary>
public class TRListBox : ListBox
{
  /// <summary>
  /// Base left offset in pixels used in name and info text positions.
  /// </summary>
  const int _orgX = 3;
  /// <summary>
  /// Extra gap added to each indent step and between a symbol cell and its text.
  /// </summary>
  const int _margin = 2;
  /// <summary>
  /// Drawn in the square symbol cell for blocked requestors, endpoints and organizations;
  /// GlobalString is drawn for all others.
  /// </summary>
  const string LocalString = "\u26d4"; //Blocked
  const string GlobalString = "\ue12b"; // StopHand
  const string ButtonString1 = "\u25ce";//whiteTarget circle
  const string ButtonString2 = "\u25C9";//Target circle

  const string OrgString = "\u25A0";
  const string FlagString = "\u2691";
  const string FlagString1 = "\u2690";
  /// <summary>
  /// Public so callers can swap the glyphs drawn by DrawProcLine for process rows, chosen by the
  /// process filter status.
  /// </summary>
  public string AppStringAllow = "\ue081";
  public string AppStringBlock = "\ue1f6";

  /// <summary>
  /// Left-aligned, vertically centered and kept on one line; used for all row text.
  /// </summary>
  static StringFormat _strFmtNoWrap;
  /// <summary>
  /// Centered both ways, so a glyph sits in the middle of its square height-by-height cell.
  /// </summary>
  static StringFormat _strFmt;
  static Font _font;
  static Font _strikeoutFont;
  /// <summary>
  /// Shared by every instance and exposed so other controls can draw the same glyphs.
  /// </summary>
  public static Font SymbolFont { get; private set; }
  static PrivateFontCollection _fontCollection;
  
  /// <summary>
  /// Builds fonts and formats once for all instances; the symbol font is two points larger than the
  /// text font, 9.75 + 2 = 11.75.
  /// </summary>
  static TRListBox()
  {
    _strFmtNoWrap = new StringFormat(StringFormatFlags.NoWrap);
    _strFmtNoWrap.LineAlignment = StringAlignment.Center;

    _strFmt = new StringFormat();
    _strFmt.LineAlignment = StringAlignment.Center;
    _strFmt.Alignment = StringAlignment.Center;


    _font = new Font("Verdana", 9.75f, FontStyle.Bold,
      GraphicsUnit.Point, ((byte)(204)));
    _strikeoutFont = new Font(_font, FontStyle.Bold | FontStyle.Strikeout);
    _fontCollection = new PrivateFontCollection();
    try
    {
      // The file path is relative, so it is resolved against the process working directory.
      _fontCollection.AddFontFile("ttcsymbols.ttf");
      SymbolFont = new Font(_fontCollection.Families[0], _font.Size + 2);
    }
    catch
    {
      // Any failure, including an empty Families collection making Families[0] throw, falls back
      // to an installed system symbol font.
      SymbolFont = new Font("Segoe UI Symbol", _font.Size + 2);
    }
  }

  /// <summary>
  /// True only for an in-range index whose item is a TrafficRequestor.
  /// </summary>
  bool IndexIsValidTR(int index)
  {
    if (index < 0|| index >= Items.Count)
      return false;
    if (!(Items[index] is TrafficRequestor))
      return false;
    return true;
  }

  public event xClickEventHandler xClick;
  public event xEndpointEventHandler xClickEndpoint;
  public event xBaseLineEventHandler xClickBaseLine;


  /// <summary>
  /// UserPaint with AllPaintingInWmPaint means OnPaint draws every row itself and the list never
  /// raises its own DrawItem.
  /// </summary>
  public TRListBox()
  {
    SetStyle(ControlStyles.UserPaint |
      ControlStyles.ResizeRedraw |
      ControlStyles.AllPaintingInWmPaint |
      ControlStyles.OptimizedDoubleBuffer, true);
    this.DrawMode = DrawMode.OwnerDrawFixed;
    this.SelectionMode = SelectionMode.MultiSimple;
    MouseDown += new MouseEventHandler(eMouseDown);
    MouseUp += new MouseEventHandler(eMouseUp);
    KeyDown += eKeyDown;
    // With a 20-pixel row, CalcIndent gives 22 pixels per indent level.
    ItemHeight = 20;
    // Applies default colors so the color fields are set before the first paint.
    var cs = new ColorScheme();
    cs.SetupDefault();
    SetColors(cs);
  }

  protected override void WndProc(ref Message m)
  {

    // Rewriting the message makes the base control treat a quick second click as a plain button
    // press instead of a double click.
    if (m.Msg == 515)//WM_LBUTTONDBLCLK
      m.Msg = 513;//WM_LBUTTONDOWN
    base.WndProc(ref m);
  }

  public SubItemId SelectedSubItem { get { return _selectedSubItem; } }

  private SubItemId _selectedSubItem;
  /// <summary>
  /// Endpoint, process, base-line and organization rows raise their events right on press; a TRBase
  /// row is only remembered here and acted on in eMouseUp.
  /// </summary>
  private void eMouseDown(Object sender, MouseEventArgs e)
  {
    // Saved so eMouseUp can put the scroll position back if the click scrolled the list.
    _topIndex = this.TopIndex;
    var index = this.IndexFromPoint(e.Location);
    if (index < 0 || index >= Items.Count)
      return;
    if (Items[index] is TrafficEndpoint)
    {
      if (xClickEndpoint != null)
        xClickEndpoint(this, new xEndpointEventArgs((TrafficEndpoint)Items[index],
        e.Button == MouseButtons.Right, e.Location));
      return;
    }
    if (Items[index] is ProcessInfoLine)
    {
      if (e.Button == MouseButtons.Left)
      {
        var line = (ProcessInfoLine)Items[index];
        if (xClickBaseLine != null)
          xClickBaseLine(this, new xBaseLineEventArgs(line, null, false));
      }
      return;
    }
    if (Items[index] is BaseLine)
    {
      if (e.Button == MouseButtons.Left)
      {
        var line = (BaseLine)Items[index];
        // Only organization base lines raise xClickBaseLine; other base lines are ignored.
        if (line.IsOrganization)
          if (xClickBaseLine != null)
            xClickBaseLine(this, new xBaseLineEventArgs(line, null, false));
      }
      return;
    }
    if (Items[index] is Organization)
    {
      var org = (Organization)Items[index];
      if (xClickBaseLine != null)
        xClickBaseLine(this, new xBaseLineEventArgs(null, org, e.Button == MouseButtons.Right));
      return;
    }
    if (!(Items[index] is TRBase))
      return;

    var tr = (TRBase)Items[index];

    _mouseDownTr = tr;
    

    
  }
  TRBase _mouseDownTr = null;
  int _topIndex;
  /// <summary>
  /// Compares by display text, so a different object with the same text counts as the same row,
  /// which keeps a click valid if the items are rebuilt between press and release; a null second
  /// argument gives false.
  /// </summary>
  private bool IsSameTR(TRBase tr1, TRBase tr2)
  {
    if (tr2 == null)
      return false;
    return tr1.ToString() == tr2.ToString();
  }
  /// <summary>
  /// Fires a click only when press and release land on the same requestor; pressing one row and
  /// releasing on another does nothing.
  /// </summary>
  private void eMouseUp(Object sender, MouseEventArgs e)
  {
    try
    {
      var mouseDownTr = _mouseDownTr;
      // Cleared first so a stale press never carries over to a later release.
      _mouseDownTr = null;
      TRBase tr = null;
      var index = this.IndexFromPoint(e.Location);
      if(index >= 0 && index < Items.Count)
      {
        if(Items[index] is TRBase)
        {
          tr = (TRBase)Items[index];
        }
      }
      if(mouseDownTr != null && IsSameTR(mouseDownTr, tr))
      {
        eMouseClick(tr, index, GetItemRectangle(index), e);
      }

    }
    finally
    {//restore offset as if we didn't scroll
      // Runs even if a click handler throws, so the view always returns to where it was at press
      // time.
      TopIndex = _topIndex;
    }
  }

  

  /// <summary>
  /// Only TrafficRequestor rows raise xClick; other TRBase types fall through with no effect.
  /// </summary>
  private void eMouseClick(TRBase tr, int index, Rectangle itemRect, MouseEventArgs e)
  {
    if (tr is TrafficRequestor)
    {
      _selectedSubItem = SubItemId.Body;
      if (xClick != null)
      {
        var offset = this.TopIndex;
        // The clicked requestor is placed in SelectedTRs only for the handler call and removed
        // afterwards, so handlers read the target from SelectedTRs rather than from the event
        // args.
        this.SelectedTRs.Add(tr);
        xClick(this, new xClickEventArgs(e.Button == MouseButtons.Right, e.Location));
        this.SelectedTRs.Clear();
        // Restores the scroll position in case the handler changed it.
        this.TopIndex = offset;
      }
    }
  }

  Color UncategorizedColor;
  Color UnknownIPAddressColor;
  Color HighReputationColor;
  Color LowReputationColor;
  Color MediumReputationColor;
  Color LabelBackColor;
  Color SymbolColor;
  Color WhoIsInfoColor;
  Color GeoLocationInfoColor;
  Color ProcessInfoColor;
  Color LabelForeColor;
  
  /// <summary>
  /// Each entry is a packed ARGB integer turned into a Color; Invalidate then repaints every row
  /// with the new scheme.
  /// </summary>
  public void SetColors(ColorScheme colorScheme)
  {
    BackColor = Color.FromArgb(colorScheme.Entries["MainBackColor"]);
    ForeColor = Color.FromArgb(colorScheme.Entries["MainForeColor"]);
    UncategorizedColor = Color.FromArgb(colorScheme.Entries["Uncategorized"]);
    UnknownIPAddressColor = Color.FromArgb(colorScheme.Entries["UnknownIPAddress"]);
    HighReputationColor = Color.FromArgb(colorScheme.Entries["HighReputation"]);
    LowReputationColor = Color.FromArgb(colorScheme.Entries["LowReputation"]);
    MediumReputationColor = Color.FromArgb(colorScheme.Entries["MediumReputation"]);
    SymbolColor = Color.FromArgb(colorScheme.Entries["Symbol"]);
    WhoIsInfoColor = Color.FromArgb(colorScheme.Entries["WhoIsInfo"]);
    GeoLocationInfoColor = Color.FromArgb(colorScheme.Entries["GeoLocationInfo"]);
    ProcessInfoColor = Color.FromArgb(colorScheme.Entries["ProcessInfo"]);
    LabelBackColor = Color.FromArgb(colorScheme.Entries["LabelBack"]);
    LabelForeColor = Color.FromArgb(colorScheme.Entries["LabelFore"]);

    Invalidate();
  }

  

  /// <summary>
  /// An organization counts as blocked when its display text is in the application's blocked list;
  /// non-organization lines always give false.
  /// </summary>
  bool IsOrganizationBlocked(BaseLine org)
  {
    return org.IsOrganization && App.Instance.BlockedOrgs.Contains(org.ToString());
  }


  /// <summary>
  /// Medium and Unknown share one color; Reset and any value not listed fall back to the
  /// uncategorized color.
  /// </summary>
  Color GetReputationColor(ReputationCategory cat)
  {
    switch (cat)
    {
      case ReputationCategory.Low: return LowReputationColor;
      case ReputationCategory.Medium:
      case ReputationCategory.Unknown: return MediumReputationColor;
      case ReputationCategory.Reset: return UncategorizedColor;
      case ReputationCategory.High: return HighReputationColor;
    }
    return UncategorizedColor;
  }

  /// <summary>
  /// Local requestors always use the uncategorized color, whatever their reputation.
  /// </summary>
  Color GetBackColor(TrafficRequestor tr)
  {
    if (!tr.IsLocal)
      return GetReputationColor(tr.ReputationCategory);
    return UncategorizedColor;
  }

  /// <summary>
  /// Set for each row in xDrawItem to one indent step and added to positions of rows below
  /// organization level.
  /// </summary>
  private int _orgIndent;

  /// <summary>
  /// One indent step is the row height plus the margin, e.g. 20 + 2 = 22.
  /// </summary>
  private int CalcIndent(Rectangle itemRect)
  {
    return itemRect.Height + _margin;
  }

  /// <summary>
  /// Text starts after one indent step plus base offset and margin, X + 22 + 3 + 2 = X + 27 for
  /// 20-pixel rows; the fixed 1000-pixel width lets long text run past the visible edge rather than
  /// wrap.
  /// </summary>
  private Rectangle GetTRNameRect(Rectangle itemRect)
  {
    int x = itemRect.X + CalcIndent(itemRect) + _orgX + _margin;
    var rect = new Rectangle(x, itemRect.Y, 1000, itemRect.Height);
    return rect;
  }
  /// <summary>
  /// With 20-pixel rows: a top-level requestor starts at X + 27 + 22 = 49, a child representing a
  /// domain at 49 + 44 = 93, and a child that is not a domain at 49 - 22 + 44 = 71.
  /// </summary>
  private Rectangle GetTRNameRect(TRBase tr, Rectangle itemRect)
  {
    Rectangle rect = GetTRNameRect(itemRect);
    if (!tr.IsRepresentingDomain && tr.Parent != null)
      rect.Offset(-CalcIndent(itemRect), 0);
    if (tr.Parent != null)
      rect.Offset(2 * CalcIndent(itemRect), 0);
    rect.Offset(_orgIndent, 0);
    return rect;
  }


  private void DrawTRName(TrafficRequestor tr, DrawItemEventArgs e)
  {
    using (var brush = new SolidBrush(ForeColor))
      e.Graphics.DrawString(tr.ToString(), e.Font, brush, GetTRNameRect(tr, e.Bounds),
      _strFmtNoWrap);
  }

  private bool _1stNonBrowserOrg;
  /// <summary>
  /// Draws background, fade outline, status symbol and name; the symbol cell is a height-by-height
  /// square at x = 3 + 22 (orgIndent) = 25, or 47 for a child.
  /// </summary>
  private void DrawTR(TrafficRequestor tr, DrawItemEventArgs e)
  {
    // The tint is skipped when the requestor or its parent carries non-browser traffic, and for a
    // top-level domain name with no reputation.
    if (!tr.IsDomainName || tr.Parent != null || tr.Reputation != null)
      if (!tr.NonBrowserTraffic)
      if (tr.Parent == null || !((TrafficRequestor)tr.Parent).NonBrowserTraffic)
        using (var backBrush = new SolidBrush(GetBackColor(tr)))
        {
          e.Graphics.FillRectangle(backBrush, e.Bounds);
        }

    var color = SymbolColor;

    {
      var width = e.Bounds.Height;
      var x = 3;
      if (tr.Parent != null)
        x += CalcIndent(e.Bounds);
      x += _orgIndent;
      var silent = tr.SilentInterval;
    
      // Outline fades by idle time: full alpha up to 4 s, then linear to zero at 7 s; e.g. 5.5 s
      // idle gives 255 * (1 - 1.5 / 3) = 127.
      if (silent < TimeSpan.FromSeconds(7))
      {
        int alpha = 255;
        if (silent > TimeSpan.FromSeconds(4))
          alpha = (int)(255 * (1 - (silent.TotalSeconds - 4) / 3));
        // Keeps Color.FromArgb within its 0 to 255 alpha range.
        if (alpha >= 0 && alpha <= 255)
          using (var pen = new Pen(Color.FromArgb(alpha, color)))
          {
            e.Graphics.DrawRectangle(pen, new Rectangle(x, e.Bounds.Y, width - 2, width - 2));
          }
      }
      using (var symBrush = new SolidBrush(color))
      {
        e.Graphics.DrawString(tr.Status == FilterStatus.Block ? LocalString : GlobalString,
        SymbolFont, symBrush,
        new Rectangle(x, e.Bounds.Y, width, width), _strFmt);
      }
      DrawTRName(tr, e);
    }
  }
  
  /// <summary>
  /// Endpoints sit two indent steps under the organization level; with 20-pixel rows the text
  /// starts at X + 27 + 22 + 44 = X + 93.
  /// </summary>
  private Rectangle GetTENameRect(Rectangle itemRect)
  {
    var rect = GetTRNameRect(itemRect);
    rect.Offset(_orgIndent + 2 * CalcIndent(itemRect), 0);
    return rect;
  }

  private void DrawTEName(TrafficEndpoint te, DrawItemEventArgs e)
  {
    using (var brush = new SolidBrush(ForeColor))
      e.Graphics.DrawString(te.ToString(), e.Font, brush, GetTENameRect(e.Bounds),
      _strFmtNoWrap);
  }

  /// <summary>
  /// Background comes from the parent requestor, so an endpoint row matches its requestor; the
  /// symbol cell is at 3 + 22 + 44 = 69.
  /// </summary>
  private void DrawTE(TrafficEndpoint te, DrawItemEventArgs e)
  {
    TrafficRequestor tr = te.Parent;
    if(!tr.NonBrowserTraffic)
    if (tr.Parent == null || !((TrafficRequestor)tr.Parent).NonBrowserTraffic)
      using (var backBrush = new SolidBrush(GetBackColor(te.Parent)))
      {
        e.Graphics.FillRectangle(backBrush, e.Bounds);

      }

    var color = SymbolColor;

    {

      var width = e.Bounds.Height;
      var x = 3 + _orgIndent + (CalcIndent(e.Bounds) * 2);
      var silent = te.SilentInterval;
    
      if (silent < TimeSpan.FromSeconds(7))
      {
        int alpha = 255;
        if (silent > TimeSpan.FromSeconds(4))
          alpha = (int)(255 * (1 - (silent.TotalSeconds - 4) / 3));
        if (alpha >= 0 && alpha <= 255)
          using (var pen = new Pen(Color.FromArgb(alpha, color)))
          {
            e.Graphics.DrawRectangle(pen, new Rectangle(x, e.Bounds.Y, width - 2, width - 2));
          }
      }
      using (var symBrush = new SolidBrush(color))
      {
        e.Graphics.DrawString(te.IsBlocked ? LocalString : GlobalString,
        SymbolFont, symBrush,
        new Rectangle(x, e.Bounds.Y, width, width), _strFmt);
      }
      DrawTEName(te, e);
    }
  }

  /// <summary>
  /// Direct-IP organizations with a reputation get an "ISP " prefix; the name starts at X + 27,
  /// with no orgIndent added.
  /// </summary>
  private void DrawOrgName(Organization org, DrawItemEventArgs e)
  {
    using (var brush = new SolidBrush(ForeColor))
      e.Graphics.DrawString((org.Type == OrgType.DirectIPs && org.Reputation != null ?
        "ISP " : "") + org.ToString(), e.Font, brush, GetTRNameRect(e.Bounds), _strFmtNoWrap);
  }

  /// <summary>
  /// In tracker mode only the name is drawn, at x = 3 with no background or symbol; otherwise the
  /// row gets a fill or separator, a fade outline and a symbol at x = 3.
  /// </summary>
  private void DrawOrg(Organization org, DrawItemEventArgs e)
  {
    if (!App.Instance.Settings.TrackerMode)
    {
      // Non-browser and processing organizations get no fill; each gets a blue line along its top
      // edge except the first one drawn in a paint pass, giving a divider between groups.
      if (org.NonBrowserTraffic || org.Type == OrgType.Processing)
      {
        if(!_1stNonBrowserOrg)
          e.Graphics.DrawLine(Pens.Blue, e.Bounds.X, e.Bounds.Y, e.Bounds.X + e.Bounds.Width, e.Bounds.Y);
        _1stNonBrowserOrg = false;
      }
      else
        using (var backBrush = new SolidBrush(GetReputationColor(org.GroupTable.ReputationCategory)))
        {
          e.Graphics.FillRectangle(backBrush, e.Bounds);
        }
    }
    
    if(!App.Instance.Settings.TrackerMode)
    {
      // Block status is checked by display text against the application's blocked list.
      var blocked = App.Instance.BlockedOrgs.Contains(org.ToString());
      var color = SymbolColor;
      var width = e.Bounds.Height;
      int x = 3;
      // The fade uses the idle time of the organization's group table, not of the organization
      // itself.
      var silent = org.GroupTable.SilentInterval;
    
      if (silent < TimeSpan.FromSeconds(7))
      {
        int alpha = 255;
        if (silent > TimeSpan.FromSeconds(4))
          alpha = (int)(255 * (1 - (silent.TotalSeconds - 4) / 3));
        if (alpha >= 0 && alpha <= 255)
          using (var pen = new Pen(Color.FromArgb(alpha, color)))
          {
            e.Graphics.DrawRectangle(pen, new Rectangle(x, e.Bounds.Y, width - 2, width - 2));
          }
      }
      using (var symBrush = new SolidBrush(color))
      {
      //draw symbol:
        e.Graphics.DrawString(blocked ? LocalString : GlobalString,
        SymbolFont, symBrush,
        new Rectangle(x, e.Bounds.Y, width, width), _strFmt);
      }
      DrawOrgName(org, e);
    }
    else
    {
      using (var brush = new SolidBrush(ForeColor))
        e.Graphics.DrawString((org.Type == OrgType.DirectIPs && org.Reputation != null ?
          "ISP " : "") + org.ToString(), e.Font, brush,
          new Rectangle(3, e.Bounds.Y, 1000, e.Bounds.Height), _strFmtNoWrap);
    }
  }


  /// <summary>
  /// Browser rows are plain text at x = 3; xDrawItem only draws them in tracker mode.
  /// </summary>
  private void DrawBrowser(BrowserInfoLine browser, DrawItemEventArgs e)
  {
    using (var brush = new SolidBrush(ForeColor))
      e.Graphics.DrawString(browser.ToString(), this.Font, brush,
        new Rectangle(3, e.Bounds.Y, 1000, e.Bounds.Height), _strFmtNoWrap);
  }

  /// <summary>
  /// Tint comes from the grandparent requestor; text starts at 22 + 3 + 22 + 24 = 71, or 115 when
  /// that requestor is a domain name.
  /// </summary>
  private void DrawGeoLine(GeolocationLine line, DrawItemEventArgs e)
  {
    var tr = line.Parent.Parent;
    if(!tr.NonBrowserTraffic)
    if (tr.Parent == null || !((TrafficRequestor)tr.Parent).NonBrowserTraffic)
      using (var backBrush = new SolidBrush(GetBackColor(line.Parent.Parent)))
      {
        e.Graphics.FillRectangle(backBrush, e.Bounds);
      }

    var x = _orgIndent + _orgX + CalcIndent(e.Bounds);
    {
      
      var width = e.Bounds.Height;
      if (line.Parent.Parent.IsDomainName)
        x += CalcIndent(e.Bounds) * 2;
      x += CalcIndent(e.Bounds) + _margin;
      using (var symBrush = new SolidBrush(GeoLocationInfoColor))
        e.Graphics.DrawString((line.IsOrganization ? "ISP " : "") + line.ToString(), Font, symBrush,
          new Rectangle(x, e.Bounds.Y, 1000, width), _strFmtNoWrap);
    }
  }
  
  /// <summary>
  /// Tinted by the organization group's reputation unless the parent carries non-browser traffic;
  /// text starts at 22 + 3 + 24 = 49.
  /// </summary>
  private void DrawWhoIsLine(WhoIsLine line, DrawItemEventArgs e)
  {
    if(!line.Parent.NonBrowserTraffic)
      using (var backBrush = new SolidBrush(GetReputationColor(line.Parent.GroupTable.ReputationCategory)))
      {
        e.Graphics.FillRectangle(backBrush, e.Bounds);
      }

    int x = _orgIndent + _orgX;
    {
      var width = e.Bounds.Height;
      x += CalcIndent(e.Bounds) + _margin;
      using (var symBrush = new SolidBrush(WhoIsInfoColor))
        e.Graphics.DrawString(line.ToString(), Font, symBrush,
          new Rectangle(x, e.Bounds.Y, 1000, width), _strFmtNoWrap);
    }
  }

  /// <summary>
  /// Draws an allow or block glyph for the process and then its text; with 20-pixel rows the glyph
  /// sits at 47, moved to 69 when the grandparent is a domain name, and the text follows 24 pixels
  /// later.
  /// </summary>
  private void DrawProcLine(ProcessInfoLine line, DrawItemEventArgs e)
  {
    if(!line.Parent.NonBrowserTraffic)
    using (var backBrush = new SolidBrush(GetBackColor(line.Parent)))
    {
      e.Graphics.FillRectangle(backBrush, e.Bounds);
    }

    int x = _orgIndent + _orgX + CalcIndent(e.Bounds);
    {
      var width = e.Bounds.Height;
      if (line.Parent.Parent != null && line.Parent.Parent.IsDomainName)
        x += CalcIndent(e.Bounds);

      using (var symBrush = new SolidBrush(ForeColor))
        e.Graphics.DrawString(line.Info.Status == FilterStatus.Block ? AppStringBlock : AppStringAllow,
          SymbolFont, symBrush,
          new Rectangle(x, e.Bounds.Y, width, width), _strFmt);
      x += CalcIndent(e.Bounds) + _margin;
      using (var symBrush = new SolidBrush(ProcessInfoColor))
        e.Graphics.DrawString(line.ToString(), Font, symBrush,
          new Rectangle(x, e.Bounds.Y, 1000, width), _strFmtNoWrap);
    }
  }

  /// <summary>
  /// Full-width label row using the label colors from the scheme.
  /// </summary>
  private void DrawSeparatorLine(SeparatorLine line, DrawItemEventArgs e)
  {
    using (var backBrush = new SolidBrush(LabelBackColor))
    {
      e.Graphics.FillRectangle(backBrush, e.Bounds);
    }

    using (var backBrush = new SolidBrush(LabelForeColor))
      e.Graphics.DrawString(line.ToString(), Font, backBrush,
        new Rectangle(3, e.Bounds.Y, 1000, e.Bounds.Height), _strFmtNoWrap);
  }

  /// <summary>
  /// Organization rows are drawn and then fall through to the mode check; in tracker mode only
  /// browser rows are drawn after that, and in normal mode each remaining row type goes to its own
  /// Draw method.
  /// </summary>
  private void xDrawItem(DrawItemEventArgs e)
  {
    // Clears the row to the list background first, so rows of unhandled types show as blank.
    e.DrawBackground();
    if (e.Index < 0 || e.Index >= Items.Count)
      return;
    // Recomputed per row because it depends on that row's height.
    _orgIndent = CalcIndent(e.Bounds);
    if (Items[e.Index] is Organization)
      DrawOrg((Organization)Items[e.Index], e);
    if (App.Instance.Settings.TrackerMode)
    {
      if(Items[e.Index] is  BrowserInfoLine)
      {
        DrawBrowser((BrowserInfoLine)Items[e.Index], e);
        return;
      }
      return;
    }
    {
    
      if (Items[e.Index] is TrafficRequestor)
      {
        DrawTR((TrafficRequestor)Items[e.Index], e);
        return;
      }
      if (Items[e.Index] is TrafficEndpoint)
      {
        DrawTE((TrafficEndpoint)Items[e.Index], e);
        return;
      }
      if (Items[e.Index] is WhoIsLine)
      {
        DrawWhoIsLine((WhoIsLine)Items[e.Index], e);
        return;
      }
      if (Items[e.Index] is GeolocationLine)
      {
        DrawGeoLine((GeolocationLine)Items[e.Index], e);
        return;
      }
      if (Items[e.Index] is ProcessInfoLine)
      {
        DrawProcLine((ProcessInfoLine)Items[e.Index], e);
        return;
      }
      if(Items[e.Index]  is SeparatorLine)
      {
        DrawSeparatorLine((SeparatorLine)Items[e.Index], e);
        return;
      }
    }
  }


  /// <summary>
  /// Runs the whole paint pass in place of native drawing and resets the first-organization flag so
  /// the divider logic in DrawOrg restarts each pass.
  /// </summary>
  protected override void OnPaint(PaintEventArgs e)
  {
    _1stNonBrowserOrg = true;
    using (Region region = new Region(e.ClipRectangle))
    using (var brush = new System.Drawing.SolidBrush(BackColor))
      e.Graphics.FillRegion(brush, region);
    // Affects the outline rectangles and divider lines; text is drawn with the Graphics object's
    // own text settings.
    e.Graphics.SmoothingMode =
      System.Drawing.Drawing2D.SmoothingMode.AntiAlias;

    // Draw the items.
    if (Items.Count > 0)
    {
      for (int i = 0; i < Items.Count; ++i)
      {//paint only displayed items
        // Only rows whose rectangle meets the invalidated area are drawn, so partial repaints stay
        // cheap.
        var re = GetItemRectangle(i);
        if(e.ClipRectangle.IntersectsWith(re))
          xDrawItem(new DrawItemEventArgs(e.Graphics, this.Font,
            re,
            i, DrawItemState.Default,
            this.ForeColor, this.BackColor));
      }
    }

  }

  /// <summary>
  /// Returns the live list itself; this class fills it only for the length of an xClick handler.
  /// </summary>
  public List<TRBase> SelectedTRs
  {
    get
    {
      return _selectedTrs;
    }
  }

  List<TRBase> _selectedTrs = new List<TRBase>();

  /// <summary>
  /// Marking arrow keys as handled keeps them from moving through the list, so the view changes
  /// only by mouse or scroll bar.
  /// </summary>
  private void eKeyDown(object sender, KeyEventArgs e)
  {
    if(e.KeyCode == Keys.Left || e.KeyCode == Keys.Right
      || e.KeyCode == Keys.Up || e.KeyCode == Keys.Down)
        e.Handled = true;
  }
}
}
