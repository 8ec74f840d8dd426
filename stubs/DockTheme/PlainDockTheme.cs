// Stand-in for DockPanelSuite's theme packages, which are not served here. DockPanel 3.1.1
// refuses to show any DockContent while its Theme is the internal default, so this theme supplies
// every factory DockPanel asks for and draws plainly, with system colours and no images:
//   - document and tool-window tab strips: one rectangle per tab with its TabText, the pane's
//     active tab highlighted; a click on a tab activates that content;
//   - tool-window captions: a bar with the caption text (the content's Text);
//   - auto-hide strips: a tab per auto-hidden content along the panel's edge.
// Under Mono a control's Region is not honoured, so the auto-hide strip (which DockPanel sizes to
// its whole client area) is kept at zero size while nothing is auto-hidden and behind the dock
// windows otherwise. Docking by drag and drop is not drawn: DockPanelSuite turns it off under Mono.

using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using WeifenLuo.WinFormsUI.Docking;

namespace PPLC_Designer.Stubs {
    public class PlainDockTheme : ThemeBase {

        public PlainDockTheme() {
            Factory factory = new Factory();
            Extender.DockPaneCaptionFactory = factory;
            Extender.DockPaneStripFactory = factory;
            Extender.AutoHideStripFactory = factory;
            Extender.AutoHideWindowFactory = factory;
            Extender.DockWindowFactory = factory;
            Extender.WindowSplitterControlFactory = factory;
            Extender.DockPaneSplitterControlFactory = factory;
            Extender.DockOutlineFactory = factory;
            Extender.DockIndicatorFactory = factory;
            Extender.PaneIndicatorFactory = factory;
            Extender.PanelIndicatorFactory = factory;
        }

        private static int BarHeight(Font font) {
            return font.Height + 8;
        }

        private static int TextLength(string text, Font font) {
            return TextRenderer.MeasureText(text ?? "", font).Width + 16;
        }

        private static void DrawText(Graphics g, string text, Font font, Rectangle r, Color color,
                bool center, bool vertical) {
            GraphicsState saved = g.Save();
            if (vertical) {
                // Top to bottom, as on the left and right edges.
                g.TranslateTransform(r.Right, r.Top);
                g.RotateTransform(90);
                r = new Rectangle(0, 0, r.Height, r.Width);
            }
            using (SolidBrush brush = new SolidBrush(color))
            using (StringFormat format = new StringFormat(StringFormatFlags.NoWrap)) {
                format.Alignment = center ? StringAlignment.Center : StringAlignment.Near;
                format.LineAlignment = StringAlignment.Center;
                format.Trimming = StringTrimming.EllipsisCharacter;
                g.DrawString(text ?? "", font, brush, r, format);
            }
            g.Restore(saved);
        }

        private static void DrawTab(Graphics g, string text, Font font, Rectangle r, bool active, bool vertical) {
            g.FillRectangle(active ? SystemBrushes.Highlight : SystemBrushes.Control, r);
            g.DrawRectangle(SystemPens.ControlDark, r.X, r.Y, r.Width - 1, r.Height - 1);
            DrawText(g, text, font, r, active ? SystemColors.HighlightText : SystemColors.ControlText, true, vertical);
        }

        private sealed class Factory :
                DockPanelExtender.IDockPaneCaptionFactory,
                DockPanelExtender.IDockPaneStripFactory,
                DockPanelExtender.IAutoHideStripFactory,
                DockPanelExtender.IAutoHideWindowFactory,
                DockPanelExtender.IDockWindowFactory,
                DockPanelExtender.IWindowSplitterControlFactory,
                DockPanelExtender.IDockPaneSplitterControlFactory,
                DockPanelExtender.IDockOutlineFactory,
                DockPanelExtender.IDockIndicatorFactory,
                DockPanelExtender.IPaneIndicatorFactory,
                DockPanelExtender.IPanelIndicatorFactory {

            public DockPaneCaptionBase CreateDockPaneCaption(DockPane pane) {
                return new Caption(pane);
            }

            public DockPaneStripBase CreateDockPaneStrip(DockPane pane) {
                return new PaneStrip(pane);
            }

            public AutoHideStripBase CreateAutoHideStrip(DockPanel panel) {
                return new AutoHideStrip(panel);
            }

            public DockPanel.AutoHideWindowControl CreateAutoHideWindow(DockPanel panel) {
                return new AutoHideWindow(panel);
            }

            public DockWindow CreateDockWindow(DockPanel dockPanel, DockState dockState) {
                return new PlainDockWindow(dockPanel, dockState);
            }

            public SplitterBase CreateSplitterControl(ISplitterHost host) {
                return new WindowSplitter(host);
            }

            public DockPane.SplitterControlBase CreateSplitterControl(DockPane pane) {
                return new DockPane.SplitterControlBase(pane);
            }

            public DockOutlineBase CreateDockOutline() {
                return new NoOutline();
            }

            public DockPanel.DockDragHandler.DockIndicator CreateDockIndicator(DockPanel.DockDragHandler dockDragHandler) {
                return new DockPanel.DockDragHandler.DockIndicator(dockDragHandler);
            }

            public DockPanel.IPaneIndicator CreatePaneIndicator(ThemeBase theme) {
                return new NoIndicator();
            }

            public DockPanel.IPanelIndicator CreatePanelIndicator(DockStyle style, ThemeBase theme) {
                return new NoIndicator();
            }
        }

        /// <summary>Caption bar of a tool window: the caption text, coloured by activation.</summary>
        private sealed class Caption : DockPaneCaptionBase {
            public Caption(DockPane pane) : base(pane) {
            }

            protected override int MeasureHeight() {
                return BarHeight(Font);
            }

            protected override void OnRefreshChanges() {
                Invalidate();
            }

            protected override void OnPaint(PaintEventArgs e) {
                bool active = DockPane.IsActivated;
                // The captions of DockPanelSuite's themes also carry close and auto-hide buttons.
                // This bar has neither: it only fills with the activation colour and draws the
                // caption text, so a tool window cannot be closed or pinned from its caption.
                e.Graphics.FillRectangle(active ? SystemBrushes.ActiveCaption : SystemBrushes.InactiveCaption, ClientRectangle);
                Rectangle text = new Rectangle(4, 0, ClientSize.Width - 8, ClientSize.Height);
                DrawText(e.Graphics, DockPane.CaptionText, Font, text,
                    active ? SystemColors.ActiveCaptionText : SystemColors.InactiveCaptionText, false, false);
            }
        }

        /// <summary>Tab strip of a document pane, or of a tool-window pane holding several contents.</summary>
        private sealed class PaneStrip : DockPaneStripBase {
            public PaneStrip(DockPane pane) : base(pane) {
                SetStyle(ControlStyles.ResizeRedraw | ControlStyles.UserPaint | ControlStyles.AllPaintingInWmPaint, true);
            }

            protected override int MeasureHeight() {
                return BarHeight(Font);
            }

            protected override void EnsureTabVisible(IDockContent content) {
                // Tabs are narrowed to fit, so every tab is always visible.
            }

            protected override void OnRefreshChanges() {
                Invalidate();
            }

            private Rectangle[] TabBounds() {
                int count = Tabs.Count;
                int[] lengths = new int[count];
                int total = 0;
                for (int i = 0; i < count; i++) {
                    lengths[i] = TextLength(Tabs[i].Content.DockHandler.TabText, Font);
                    total += lengths[i];
                }
                int room = System.Math.Max(ClientSize.Width - 4, 0);
                Rectangle[] bounds = new Rectangle[count];
                int x = 2;
                for (int i = 0; i < count; i++) {
                    // DockPanelSuite's themes keep tab widths and put tabs that do not fit behind
                    // an overflow drop-down. Here every tab shrinks by the same ratio once the
                    // text lengths exceed the room. For example, lengths 100 and 60 in a room of
                    // 80 give 100*80/160 = 50 and 60*80/160 = 30. Integer division can leave a few
                    // pixels unused at the right.
                    int width = total > room ? lengths[i] * room / total : lengths[i];
                    bounds[i] = new Rectangle(x, 2, width, ClientSize.Height - 4);
                    x += width;
                }
                return bounds;
            }

            protected override int HitTest(Point point) {
                Rectangle[] bounds = TabBounds();
                for (int i = 0; i < bounds.Length; i++)
                    if (bounds[i].Contains(point))
                        return i;
                return -1;
            }

            protected override Rectangle GetTabBounds(Tab tab) {
                int index = Tabs.IndexOf(tab);
                return index < 0 ? Rectangle.Empty : TabBounds()[index];
            }

            public override GraphicsPath GetOutline(int index) {
                GraphicsPath path = new GraphicsPath();
                Rectangle[] bounds = TabBounds();
                if (index >= 0 && index < bounds.Length)
                    path.AddRectangle(RectangleToScreen(bounds[index]));
                return path;
            }

            protected override void OnMouseDown(MouseEventArgs e) {
                base.OnMouseDown(e);    // makes the clicked tab the pane's active content
                int index = HitTest(e.Location);
                if (e.Button != MouseButtons.Left || index < 0)
                    return;
                Tabs[index].Content.DockHandler.Activate();
                // DockPanelSuite tracks no focus under Mono; a layout pass is what makes DockPanel
                // take up the pane's active content as ActiveDocument and raise ActiveDocumentChanged.
                DockPane.DockPanel.SuspendLayout(true);
                DockPane.DockPanel.ResumeLayout(true, true);
            }

            protected override void OnPaint(PaintEventArgs e) {
                e.Graphics.FillRectangle(SystemBrushes.ControlDark, ClientRectangle);
                Rectangle[] bounds = TabBounds();
                for (int i = 0; i < bounds.Length; i++) {
                    IDockContent content = Tabs[i].Content;
                    // Unlike the document tabs of DockPanelSuite's themes, these tabs get no close
                    // button; each is only a filled, outlined rectangle with its text.
                    DrawTab(e.Graphics, content.DockHandler.TabText, Font, bounds[i],
                        content == DockPane.ActiveContent, false);
                }
            }
        }

        /// <summary>Tabs of the auto-hidden contents along the edges of the DockPanel.</summary>
        private sealed class AutoHideStrip : AutoHideStripBase {
            private static readonly DockState[] States = {
                DockState.DockTopAutoHide, DockState.DockBottomAutoHide,
                DockState.DockLeftAutoHide, DockState.DockRightAutoHide
            };

            private struct Place {
                public IDockContent Content;
                public Rectangle Bounds;
                public bool Vertical;
            }

            public AutoHideStrip(DockPanel panel) : base(panel) {
                SetStyle(ControlStyles.ResizeRedraw | ControlStyles.UserPaint | ControlStyles.AllPaintingInWmPaint, true);
            }

            protected override int MeasureHeight() {
                return BarHeight(Font);
            }

            private bool AnyAutoHidden() {
                if (PanesTop == null)
                    return false;   // still in the base constructor
                foreach (DockState state in States)
                    if (GetPanes(state).Count > 0)
                        return true;
                return false;
            }

            protected override void SetBoundsCore(int x, int y, int width, int height, BoundsSpecified specified) {
                // DockPanel gives this control its whole client area and relies on a Region that
                // Mono does not honour: keep it empty while nothing is auto-hidden, and behind the
                // dock windows (which leave the edges free for the strips) otherwise.
                if (!AnyAutoHidden()) {
                    width = 0;
                    height = 0;
                }
                base.SetBoundsCore(x, y, width, height, specified);
                if (width > 0 && Parent != null && Parent.Controls.GetChildIndex(this) != Parent.Controls.Count - 1)
                    SendToBack();
            }

            protected override void OnRefreshChanges() {
                Invalidate();
            }

            private List<Place> Places() {
                List<Place> places = new List<Place>();
                foreach (DockState state in States) {
                    Rectangle strip = GetTabStripRectangle(state);
                    bool vertical = state == DockState.DockLeftAutoHide || state == DockState.DockRightAutoHide;
                    int pos = vertical ? strip.Top : strip.Left;
                    foreach (Pane pane in GetPanes(state)) {
                        foreach (Tab tab in pane.AutoHideTabs) {
                            int length = TextLength(tab.Content.DockHandler.TabText, Font);
                            Place place = new Place();
                            place.Content = tab.Content;
                            place.Vertical = vertical;
                            place.Bounds = vertical
                                ? new Rectangle(strip.Left + 1, pos, strip.Width - 2, length)
                                : new Rectangle(pos, strip.Top + 1, length, strip.Height - 2);
                            places.Add(place);
                            pos += length + 1;
                        }
                        pos += 8;
                    }
                }
                return places;
            }

            protected override IDockContent HitTest(Point point) {
                foreach (Place place in Places())
                    if (place.Bounds.Contains(point))
                        return place.Content;
                return null;
            }

            protected override Rectangle GetTabBounds(Tab tab) {
                foreach (Place place in Places())
                    if (place.Content == tab.Content)
                        return place.Bounds;
                return Rectangle.Empty;
            }

            protected override void OnPaint(PaintEventArgs e) {
                e.Graphics.FillRectangle(SystemBrushes.Control, ClientRectangle);
                foreach (Place place in Places())
                    DrawTab(e.Graphics, place.Content.DockHandler.TabText, Font, place.Bounds,
                        place.Content == DockPanel.ActiveAutoHideContent, place.Vertical);
            }
        }

        /// <summary>The slid-out window of an auto-hidden content, with its splitter on the inner side.</summary>
        private sealed class AutoHideWindow : DockPanel.AutoHideWindowControl {
            public AutoHideWindow(DockPanel dockPanel) : base(dockPanel) {
            }

            protected override void OnLayout(LayoutEventArgs levent) {
                if (DockState == DockState.DockLeftAutoHide)
                    m_splitter.Dock = DockStyle.Right;
                else if (DockState == DockState.DockRightAutoHide)
                    m_splitter.Dock = DockStyle.Left;
                else if (DockState == DockState.DockTopAutoHide)
                    m_splitter.Dock = DockStyle.Bottom;
                else if (DockState == DockState.DockBottomAutoHide)
                    m_splitter.Dock = DockStyle.Top;

                Rectangle shown = DisplayingRectangle;
                foreach (Control control in Controls) {
                    DockPane pane = control as DockPane;
                    if (pane != null)
                        pane.Bounds = pane == ActivePane ? shown : new Rectangle(-shown.Width, shown.Y, shown.Width, shown.Height);
                }
                base.OnLayout(levent);
            }
        }

        private sealed class PlainDockWindow : DockWindow {
            public PlainDockWindow(DockPanel dockPanel, DockState dockState) : base(dockPanel, dockState) {
            }
        }

        /// <summary>Splitter of a dock window or of the auto-hide window; dragging it resizes the window.</summary>
        private sealed class WindowSplitter : SplitterBase {
            private readonly ISplitterHost host;

            public WindowSplitter(ISplitterHost host) {
                this.host = host;
            }

            protected override int SplitterSize {
                get {
                    Measures measures = host.DockPanel.Theme.Measures;
                    return host.IsDockWindow ? measures.SplitterSize : measures.AutoHideSplitterSize;
                }
            }

            protected override void StartDrag() {
                if (Parent != null)
                    host.DockPanel.BeginDrag(host, Parent.RectangleToScreen(Bounds));
            }
        }

        private sealed class NoOutline : DockOutlineBase {
            /// <summary>
            /// Draws nothing while a content is dragged, where DockPanelSuite's outline shows the
            /// area the content would dock into.
            /// </summary>
            protected override void OnShow() {
            }

            protected override void OnClose() {
            }
        }

        /// <summary>Drop targets for drag and drop docking, which DockPanelSuite does not offer under Mono.</summary>
        private sealed class NoIndicator : DockPanel.IPaneIndicator, DockPanel.IPanelIndicator {
            public Point Location { get; set; }
            public bool Visible { get; set; }
            public DockStyle Status { get; set; }
            public int Left { get { return Location.X; } }
            public int Top { get { return Location.Y; } }
            public int Right { get { return Location.X; } }
            public int Bottom { get { return Location.Y; } }
            public int Width { get { return 0; } }
            public int Height { get { return 0; } }
            public Rectangle ClientRectangle { get { return Rectangle.Empty; } }
            public Rectangle Bounds { get { return new Rectangle(Location, Size.Empty); } }
            public GraphicsPath DisplayingGraphicsPath { get { return new GraphicsPath(); } }

            /// <summary>
            /// Every point gives DockStyle.None and the indicator has no size. The themes'
            /// indicators instead report the drop side under the cursor.
            /// </summary>
            public DockStyle HitTest(Point pt) {
                return DockStyle.None;
            }
        }
    }
}
