/*
 * Builds the app's CSS as C# rule objects. Theme values are set on the instance, and many private
 * Rule[] properties combine them with the static Style class names into selectors and
 * declarations. The constructor first fixes the StandAlone and FloatingPage modes. It then fills
 * theme values in layered passes: defaults, then button and container values, then waiver
 * overrides. After that it loads or saves named custom settings and creates the icon set last. The
 * rule getters read these fields each time they are called, so rules should be read only once
 * construction has finished. GetRules hands the whole instance to DOM.GetRulesOfType.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using ACL.CSS;
using ACL.CSS.Color;
using ACL.UI.React;
using DOM = ACL.CSS.DOM;
using ACL.UI.Web;
using Waiver.Model;

namespace Waiver.UI
{
    public class Styles : DefaultStyles
    {
        /// <summary>
        /// The static constructor runs once, before the first instance is created or any static
        /// member is used, so this registration always precedes every instance constructor. Static
        /// field initializers such as FlexRow and FlexCol run before this body.
        /// </summary>
        static Styles()
        {
            // The public static Style fields below get no value anywhere in this class. The rule
            // getters read them only from instances, so those reads happen after this registration
            // call has completed.
            DOM.RegisterStyles<Styles>(null);
        }

        /// <summary>
        /// The order of steps matters. Both mode flags are stored before anything reads a rule
        /// getter. InitDefaultSettings runs before InitAllDependencies because Init_Button and
        /// Init_Container copy values it sets, and Init_Waiver overwrites some of them. Custom
        /// settings are handled after both passes, so loaded values replace the code defaults.
        /// Icons is created only at the end.
        /// </summary>
        public Styles(string customSettingsName = null, bool standAlone = true, bool floatingPage = false)
        {
            // Read by EmbedSelector, BasicRulesWithReset and, through them, the Input selector in
            // Rules20. It decides whether the reset rules are global or scoped to the app
            // container.
            StandAlone = standAlone;
            // Read by Rules40 and Rules60 to pick between a full-height, internally scrolling
            // layout (false) and a page that grows and scrolls with its content (true).
            FloatingPage = floatingPage;
            // Virtual, so a subclass can replace the base palette before the dependency passes
            // derive values such as button_hover_color and main_headerfooterbackground from it.
            InitDefaultSettings();
            InitAllDependencies();
            // If customSettingsName is null, short-circuiting skips both the load and the save. If
            // the load reports false, the current field values (code defaults after all three
            // passes) are saved under that name, passing false as the third argument.
            if ((customSettingsName != null) && !(DOM.LoadCustomSettings(this, customSettingsName)))
                DOM.SaveCustomSettings(this, customSettingsName, false);
            // Assigned last, after custom settings are handled. IconRules and the checkbox rules
            // in Rules20 read Icons, so these getters only work once the constructor has returned.
            Icons = new Icons();
        }

         /// <summary>
         /// These calls run in this order, and each one may overwrite fields set by the one before.
         /// For example, Init_Button copies selectbackgroundcolor into button_hover_color, and
         /// Init_Waiver then replaces selectbackgroundcolor. The button hover keeps the earlier
         /// value.
         /// </summary>
         protected virtual void InitAllDependencies()
         {
             // Must run before Init_Waiver, because it snapshots selectbackgroundcolor while that
             // field still holds the InitDefaultSettings value.
             Init_Button();
             // Copies headerfooterbackground, which was derived from the default brandcolor2, so
             // the header and footer color is fixed before the waiver palette is applied.
             Init_Container();
             // Last pass. It switches fonts and brand colors but does not recompute values that
             // earlier passes derived from the previous colors.
             Init_Waiver();
         }

        /// <summary>
        /// Exposes the rule list of the icon set. It depends on Icons, which the constructor
        /// assigns as its final step.
        /// </summary>
        private Rule[] IconRules => Icons.Rules;

        /// <summary>
        /// True when the app owns the whole page: reset rules apply globally and html and
        /// #aclclient_body get standalone sizing. False wraps the reset rules in the container-id
        /// selector instead.
        /// </summary>
        private bool StandAlone = true;

        /// <summary>
        /// These expression-bodied static properties build a new declaration on every read, so each
        /// rule that uses one gets its own object.
        /// </summary>
        private static Declaration HeightUnset => DOM.Height("unset");
        private static Declaration HeightFull => DOM.Height("100%");
        private static Declaration WidthFull => DOM.Width("100%");

        /// <summary>
        /// Chosen by Rules40 according to FloatingPage. Hidden on the full-height layout keeps
        /// scrolling inside the app, and visible lets a floating page show overflowing content.
        /// </summary>
        private static Declaration OverflowHidden => DOM.Overflow("hidden");
        private static Declaration OverflowVisible => DOM.Overflow("visible");
        /// <summary>
        /// Holds two overflow declarations in one rule. A browser that does not recognize the
        /// overlay value drops that declaration and keeps auto. A browser that does recognize it
        /// uses overlay, because the later declaration wins.
        /// </summary>
        private static Rule OverflowScrollable => DOM.Def(
                DOM.Overflow("auto"),
                DOM.Overflow("overlay")
        );

        /// <summary>
        /// Sets page-level sizing according to FloatingPage. With FloatingPage false, html and the
        /// container body get overflow hidden and height 100%, so the viewport never scrolls and
        /// the app's own containers must scroll. With FloatingPage true, html keeps visible
        /// overflow with unset height.
        /// </summary>
        private Rule[] Rules40 {
            // When FloatingPage is true, the body becomes scrollable with unset height and
            // min-height, so it grows with content. In both modes the body spans 100% width and
            // loses its margin and padding.
            get {
                // Also maps MonoSpaced to monofontfamily. This getter reads FloatingPage on every
                // call, so the mode flag must already be set when the rules are collected.
                return DOM.RuleSet(
                    DOM.Def(
                        "html",
                        FloatingPage ? DOM.Def(OverflowVisible, HeightUnset) : DOM.Def(OverflowHidden, HeightFull),
                        FloatingPage ? HeightUnset : HeightFull
                    ),
                    DOM.Def(
                        $"body#{HTMLAdapter.DefaultAppContainerID}",
                        WidthFull,
                        FloatingPage ? DOM.Def(OverflowScrollable, HeightUnset, DOM.MinHeight("unset")) : DOM.Def(OverflowHidden, HeightFull),
                        DOM.Margin("0"),
                        DOM.Padding("0")
                    ),
                    DOM.Def(MonoSpaced, DOM.FontFamily(monofontfamily))
                );
            }
        }

        /////////////////////////////////////////////////
        // Initialize DotNetTemplate global style definition
        /////////////////////////////////////////////////

        protected virtual void InitDefaultSettings()
        {
            // Shared stack for the title, text and label font families. Init_Waiver later replaces
            // all three with basefont, so this value only survives where nothing overrides it.
            string default_font_family = "-apple-system, BlinkMacSystemFont, \"Segoe UI\", Roboto, \"Helvetica Neue\", Arial, sans-serif, \"Apple Color Emoji\", \"Segoe UI Emoji\", \"Segoe UI Symbol\"";
            // Used by Rules40 for the MonoSpaced class. Init_Waiver does not change it.
            monofontfamily = "SFMono-Regular, Menlo, Monaco, Consolas, \"Liberation Mono\", \"Courier New\", monospace";
            titlefontfamily = default_font_family;
            // Title and label weights are CSS numeric weight strings. For example, "700" is bold
            // and "300" is light. Init_Waiver sets titlefontweight to "700" again.
            titlefontweight = "700";
            textfontfamily = default_font_family;
            labelfontfamily = default_font_family;
            labelfontweight = "300";
            labelfontweightbold = "700";
            // The empty-label style is applied by InputEmptyLabelDef. The two input label weights
            // are used by InputLabelDef (raised label) and by the focused-label rules in Rules20.
            labelinputemptyfontstyle = "normal";
            labelinputfontweight = "300";
            labelinputfocusfontweight = "500";
            // The icon font family is written with its CSS quotes. It is used by Icon, InlineIcon,
            // the input trailing span and the checkbox ::before glyphs.
            iconsfontfamily = "'garremex_icons'";
            // The two base brand colors parsed from CSS color names. Several colors below derive
            // from them at this moment. Init_Waiver later reassigns both fields, but values
            // already derived here keep their current result.
            brandcolor1 = Rgba.Parse("gray");
            brandcolor2 = Rgba.Parse("green");
            // Price and amount colors alias the brand colors as they stand now. Init_Waiver
            // replaces pricecolor and specialpricecolor but not amountcolor.
            pricecolor = brandcolor1;
            specialpricecolor = brandcolor2;
            amountcolor = brandcolor1;
            // Assigned from a plain string, relying on Rgba's conversion from string. The same
            // pattern recurs for many fields below.
            openamountcolor = "red";
            backgroundcolor = Rgba.Parse("white");
            // Derived from the default brandcolor2 (shade 50, then tint 10). It feeds
            // headerfooterbackground, menubackgroundnormal and tabcolor here. Only the last two
            // are reassigned by Init_Waiver, so header and footer backgrounds keep this
            // derivation.
            backgroundinvers = brandcolor2.Shade(50).Tint(10);
            headerfooterbackground = backgroundinvers;
            // A 50% tint of brandcolor2 at 30% opacity. Init_Button copies it into
            // button_hover_color and actionpanelbackgroundhover aliases it. Init_Waiver later
            // replaces it, and its hover aliases, with a 15% opacity brandcolor2.
            selectbackgroundcolor = brandcolor2.Tint(50).WithOpacity(0.3f);
            inputtextcolor = "black";
            paneltextcolor = inputtextcolor;
            // Shaded from the white background. Init_Waiver replaces it with
            // selectbackgroundcolor.
            activebackgroundcolor = backgroundcolor.Shade(20);
            panelbackground = backgroundcolor;
            tilebackgroundcolor = "white";
            tilebackgroundnormal = "white";
            // List backgrounds are shaded from the white tile background: 20 for normal and 35 for
            // hover. Rules28 uses the hover value for Listpanel.
            listbackgroundnormal = tilebackgroundnormal.Shade(20);
            listbackgroundhover = tilebackgroundnormal.Shade(35);
            menubackgroundnormal = backgroundinvers;
            menubackgroundactive = "white";
            // Tinted from menubackgroundnormal. Init_Waiver replaces both with its own palette, so
            // this tint applies only if a subclass skips that pass.
            menubackgroundhover = menubackgroundnormal.Tint(30);
            // Tile hover is a 15 shade of the tile background. Init_Waiver sets it to
            // selectbackgroundcolor.
            tilebackgroundhover = tilebackgroundnormal.Shade(15);
            actionpanelbackgroundhover = selectbackgroundcolor;
            // Menu text color stays "white" after Init_Waiver. It is used for MenuPanel text,
            // header and footer text, ButtonIcon and card headers.
            menutextcolor = "white";
            specialpriceinfocolor = menutextcolor;
            // Tinted from panelbackground as it is now, the white backgroundcolor. Init_Waiver
            // later changes panelbackground, but this derived value is not recomputed.
            specialpriceinfobackgroundcolor = panelbackground.Tint(30);
            cardheaderbackgroundcolor = brandcolor2;
            cardheadertextcolor = menutextcolor;
            cardbodybackgroundcolor = tilebackgroundcolor;
            warningbackgroundcolor = "yellow";
            labelcolor = "gray";
            // The tab accent starts as backgroundinvers. It is used for the MenuPanel active left
            // border and for Listpanel and ActionPanel hover text. Init_Waiver reassigns it.
            tabcolor = backgroundinvers;
            weekdaycolor = Rgba.Parse("cadetblue");
            weekendorholidaycolor = Rgba.Parse("darkblue");
            // Hover variants are tinted by 20 from the weekday and weekend colors.
            weekdaycolor_hover = weekdaycolor.Tint(20);
            weekendorholidaycolor_hover = weekendorholidaycolor.Tint(20);
            max_grid_count = "12";
            grid_margin = "1.6%";
            // Input sizing chain. The 1.6rem font gives a label font of 1.6/2 = 0.8rem and padding
            // of 1.6/8 = 0.2rem. The label height is 1rem plus that padding, and the label top
            // padding equals the padding. Changing inputfontsize alone rescales the label font,
            // the padding and the padding part of the label height.
            inputfontsize = "1.6rem";
            inputlabelfontsize = inputfontsize / 2;
            inputpadding = inputfontsize / 8;
            // The cast turns the literal into a Unit so that + uses Unit arithmetic. Without it,
            // string + Unit would be C# string concatenation. The result is stored in a string
            // field.
            inputlabelheight = (Unit)"1rem" + inputpadding;
            inputlabelpaddingtop = inputpadding;
            // Black input text at 15% and 17.6% opacity. Card uses these for its border, and Card
            // and Main_header use the shadow color.
            dropbordercolor = inputtextcolor.WithOpacity(0.15f);
            dropshadowcolor = inputtextcolor.WithOpacity(0.176f);
            // A semi-transparent white written as a CSS rgba string and parsed through the Rgba
            // conversion.
            shop_mainbackgroundcolor = "rgba(255, 255, 255, 0.75)";
            // The currency symbol is stored with single quotes as a CSS string literal. The
            // position is a word value.
            currency_symbol = "'€'";
            currency_position = "after";
        }

        /////////////////////////////////////////////////
        // DotNetTemplate global style rules
        /////////////////////////////////////////////////

        public void Init_Button()
        {
            // Snapshot of selectbackgroundcolor after InitDefaultSettings, stored through Rgba's
            // string conversion. Init_Waiver changes selectbackgroundcolor afterwards, so the
            // DefaultStyles.Button hover in Rules32 keeps the earlier tinted color.
            button_hover_color = selectbackgroundcolor;
        }

        /// <summary>
        /// Button rules. ButtonPanel is a brandcolor2 pill with 1rem padding and a 3rem radius.
        /// ButtonIcon combines the Icon class with brandcolor2 background and menutextcolor text.
        /// </summary>
        private Rule[] Rules32 {
            get {
                // DefaultStyles.Button gets uppercase weight-500 text with 0.5rem by 1rem padding.
                // The nested "&:hover" gives it button_hover_color on hover, which is the value
                // captured in Init_Button.
                return DOM.RuleSet(
                    DOM.Def(
                        ButtonPanel,
                        DOM.BackgroundColor(brandcolor2),
                        DOM.Padding("1rem"),
                        DOM.BorderRadius("3rem")
                    ),
                    DOM.Def(
                        ButtonIcon,
                        Icon,
                        DOM.BackgroundColor(brandcolor2),
                        DOM.Color(menutextcolor)
                    ),
                    DOM.Def(
                        ButtonIcon,
                        Icon
                    ),
                    DOM.Def(
                        DefaultStyles.Button,
                        DOM.FontWeight("500"),
                        DOM.TextTransform("uppercase"),
                        DOM.Padding("0.5rem 1rem"),
                        DOM.Def(
                            "&:hover",
                            DOM.BackgroundColor(button_hover_color)
                        )
                    )
                );
            }
        }

        /// <summary>
        /// Sheet and Card spacing. A card is relative-positioned with a 1px dropbordercolor border
        /// and a shadow offset 0.5rem down with a 1rem blur. CardHeader and CardBody share 1rem
        /// padding through one combined selector, while each also has its own rule.
        /// </summary>
        private Rule[] Rules16 {
            get {
                // AnimatedCard fades using the animation phase classes. Opacity is 0 at the start
                // of enter and at the end of leave, and the active enter, move and leave phases
                // carry DefaultTransition (all 0.2s ease), so opacity animates between 0 and its
                // normal value.
                return DOM.RuleSet(
                    DOM.Def(
                        Sheet,
                        DOM.MarginLeft("0.5rem"),
                        DOM.MarginBottom("0.5rem"),
                        DOM.Padding("0.5rem")
                    ),
                    DOM.Def(
                        Card,
                        DOM.MarginLeft("1rem"),
                        DOM.MarginBottom("1rem"),
                        DOM.Border($"1px solid {dropbordercolor}"),
                        DOM.BoxShadow("0", "0.5rem", "1rem", dropshadowcolor),
                        DOM.Position("relative")
                    ),
                    DOM.Def(
                        $".{CardHeader}, .{CardBody}",
                        DOM.Padding("1rem")
                    ),
                    DOM.Def(
                        CardHeader,
                        DOM.BackgroundColor(cardheaderbackgroundcolor),
                        DOM.Color(cardheadertextcolor),
                        DOM.FontSize("1.5rem")
                    ),
                    DOM.Def(
                        CardBody,
                        DOM.BackgroundColor(cardbodybackgroundcolor)
                    ),
                    DOM.Def(
                        AnimatedCard,
                        DOM.Def(
                            $"&.{AnimateEnter}",
                            DOM.Opacity("0")
                        ),
                        DOM.Def(
                            $"&.{AnimateEnterActive}",
                            DefaultTransition
                        ),
                        DOM.Def(
                            $"&.{AnimateMoveActive}",
                            DefaultTransition
                        ),
                        DOM.Def(
                            $"&.{AnimateLeaveActive}",
                            DefaultTransition
                        ),
                        DOM.Def(
                            $"&.{AnimateLeaveTo}",
                            DOM.Opacity("0")
                        )
                    )
                );
            }
        }

        /// <summary>
        /// Layout sizes read by Rules34. The 4rem header and 3rem footer also set the outer
        /// container's top and bottom. The 20rem left width sets the menu's hidden offset, the
        /// shown work-area offset and the second-level shift.
        /// </summary>
        public void Init_Container()
        {
            main_headerheight = "4rem";
            main_footerheight = "3rem";
            main_sideleftwidth = "20rem";
            main_siderightwidth = "3rem";
            // Copies headerfooterbackground, which was derived from the default brandcolor2.
            // Init_Waiver runs afterwards and does not touch it.
            main_headerfooterbackground = headerfooterbackground;
            // A Unit, so Main_logo can add 0.5rem to it. 5rem plus 0.5rem gives the logo's right
            // margin.
            logosymbolsize = "5rem";
        }

        /// <summary>
        /// Fixed-frame app layout. An absolute header is pinned to the top and an absolute footer
        /// to the bottom. An outer container spans between them, with top equal to the header
        /// height and bottom equal to the footer height. The header and footer sit at z-index 500,
        /// above the side panels at 400.
        /// </summary>
        private Rule[] Rules34 {
            // The left menu is parked off-screen at left -20rem and slid to 0 by
            // Main_sideleft_visible. Main_workarea_withleftmenu moves the work area's left edge to
            // 20rem. The base states carry TransitionLong and the shown states TransitionShort, so
            // opening animates over 0.2s and closing over 0.4s.
            get {
                // Main_sideleft_container with MenuLevel2 shifts left by one menu width. Since
                // each Main_sideleft_column is exactly that width and the menu hides horizontal
                // overflow, this shows the second column. Hover states on the header tint
                // main_headerfooterbackground by 30.
                return DOM.RuleSet(
                    DOM.Def(
                        Headerfooter,
                        DOM.Position("absolute"),
                        DOM.Width("100%"),
                        DOM.BackgroundColor(main_headerfooterbackground),
                        DOM.ZIndex("500"),
                        DOM.Color(menutextcolor)
                    ),
                    DOM.Def(
                        Main_header,
                        Headerfooter,
                        DOM.Top("0"),
                        DOM.Height(main_headerheight),
                        DOM.BoxShadow("0", "0.5rem", "1rem", dropshadowcolor)
                    ),
                    DOM.Def(
                        Main_header_action,
                        DOM.PaddingLeft("0.5rem"),
                        DOM.PaddingRight("0.5rem"),
                        DOM.Def(
                            "&:hover",
                            DOM.BackgroundColor(main_headerfooterbackground.Tint(30))
                        )
                    ),
                    DOM.Def(
                        Main_header_logocorner,
                        DOM.Width(main_sideleftwidth),
                        DOM.BackgroundColor(main_headerfooterbackground.Shade(20)),
                        DOM.Height("100%"),
                        DOM.Def(
                            "&:hover",
                            DOM.BackgroundColor(main_headerfooterbackground.Tint(30))
                        )
                    ),
                    DOM.Def(
                        Main_footer,
                        Headerfooter,
                        DOM.Bottom("0"),
                        DOM.Height(main_footerheight)
                    ),
                    DOM.Def(
                        Main_outercontainer,
                        DOM.Position("absolute"),
                        DOM.Width("100%"),
                        DOM.Top(main_headerheight),
                        DOM.Bottom(main_footerheight)
                    ),
                    DOM.Def(
                        Main_innercontainer,
                        DOM.Width("100%"),
                        DOM.Height("100%"),
                        DOM.Position("relative"),
                        DOM.Overflow("auto")
                    ),
                    DOM.Def(
                        Main_sideleft,
                        DOM.Position("absolute"),
                        DOM.OverflowX("hidden"),
                        DOM.PaddingTop("1.5rem"),
                        DOM.Left("-" + main_sideleftwidth),
                        DOM.Height("100%"),
                        DOM.Width(main_sideleftwidth),
                        DOM.BackgroundColor(menubackgroundnormal),
                        DOM.ZIndex("400"),
                        TransitionLong
                    ),
                    DOM.Def(
                        Main_sideleft_visible,
                        DOM.Left("0"),
                        TransitionShort
                    ),
                    DOM.Def(
                        Main_sideleft_container,
                        DOM.MarginLeft("0"),
                        TransitionShort,
                        DOM.Def(
                            $"&.{MenuLevel2}",
                            DOM.MarginLeft("-" + main_sideleftwidth)
                        )
                    ),
                    DOM.Def(
                        Main_sideleft_column,
                        DOM.Width(main_sideleftwidth)
                    ),
                    DOM.Def(
                        Main_sideright,
                        DOM.Position("absolute"),
                        DOM.Right("0"),
                        DOM.Width(main_siderightwidth),
                        DOM.BackgroundColor(main_headerfooterbackground),
                        DOM.ZIndex("400")
                    ),
                    DOM.Def(
                        Main_workarea,
                        DOM.BackgroundColor("lightgray"),
                        DOM.PaddingTop("1rem"),
                        DOM.Position("absolute"),
                        DOM.Left("0"),
                        DOM.Right("0"),
                        DOM.Height("100%"),
                        TransitionLong
                    ),
                    DOM.Def(
                        Main_workarea_withleftmenu,
                        DOM.Left(main_sideleftwidth),
                        TransitionShort
                    ),
                    DOM.Def(
                        Main_workarea_withrightmenu,
                        DOM.Right(main_siderightwidth),
                        TransitionShort
                    ),
                    DOM.Def(
                        Main_workarea_content,
                        DOM.Width("100%"),
                        DOM.Height("100%"),
                        DOM.Overflow("auto"),
                        DOM.Position("relative")
                    ),
                    DOM.Def(
                        Main_logo,
                        Logosymbol,
                        DOM.FontSize("2rem"),
                        DOM.FontWeight("bold"),
                        DOM.PaddingTop("0.5rem"),
                        DOM.Height("100%"),
                        DOM.PaddingLeft("0.5rem"),
                        DOM.MarginRight(logosymbolsize + (Unit)"0.5rem"),
                        DOM.Def(
                            Main_logo_withmenu
                        )
                    ),
                    DOM.Def(
                        LoginContainer,
                        AbsoluteCenter,
                        DOM.BackgroundColor("white")
                    ),
                    DOM.Def(
                        Logotext,
                        DOM.PaddingTop("0.5rem"),
                        DOM.FontSize("2.5rem"),
                        DOM.FontStyle("italic")
                    ),
                    DOM.Def(
                        Logotext1,
                        Logotext,
                        DOM.FontWeight("bold")
                    ),
                    DOM.Def(
                        Logotext2,
                        Logotext,
                        DOM.FontWeight("200")
                    )
                );
            }
        }

        /// <summary>
        /// Baseline reset. Everything gets border-box sizing. Inputs and textareas lose outline,
        /// border and background and inherit font and alignment. Text-like inputs get auto height.
        /// The number spinners are removed with vendor appearance properties written as raw
        /// Declaration objects.
        /// </summary>
        private Rule[] GetResetRules()
        {
            // The result holds only the reset rules. GetStandAloneRules appends page rules after
            // them, while GetEmbeddedRules nests the whole set under the container selector.
            return DOM.RuleSet
            (
                DOM.Def
                (
                    "*, *:before, *:after",
                    DOM.BoxSizing("border-box")
                ),
                DOM.Def
                (
                    "input, textarea",
                    DOM.Outline("none"),
                    DOM.Border("none 0px"),
                    DOM.FontFamily("inherit"),
                    DOM.FontSize("inherit"),
                    DOM.BackgroundColor("transparent"),
                    DOM.Width("100%"),
                    DOM.TextAlign("inherit")
                ),
                DOM.Def
                (
                    "textarea",
                    DOM.Height("100%")
                ),
                DOM.Def
                (
                    "div",
                    DOM.Overflow("visible")
                ),
                DOM.Def
                (
                    "input[type=date],input[type=datetime],input[type=datetime-local],input[type=email],input[type=month],input[type=number],input[type=password],input[type=range],input[type=search],input[type=tel],input[type=text],input[type=time],input[type=url],input[type=week]",
                    DOM.Height("auto"),
                    DOM.VerticalAlign("initial"),
                    DOM.LineHeight("inherit")
                ),
                DOM.Def
                (
                    "input[type=number]::-webkit-inner-spin-button, input[type=number]::-webkit-outer-spin-button",
                    new Declaration("-webkit-appearance", "none"),
                    DOM.Margin("0")
                ),
                DOM.Def
                (
                    "input[type=number]",
                    new Declaration("-moz-appearance", "textfield")
                ));
        }

        /// <summary>
        /// Null in standalone mode, otherwise "#" plus the container id. In Rules20 it is
        /// interpolated before " .", and a null interpolates as empty. The Input rule therefore
        /// gets an ancestor prefix only when embedded.
        /// </summary>
        string EmbedSelector => StandAlone ? null : "#" + HTMLAdapter.DefaultAppContainerID;

        /// <summary>
        /// Wraps the full reset set inside a Def keyed by EmbedSelector, so in embedded mode the
        /// resets are scoped under the app container rather than the host page.
        /// </summary>
        private Rule[] GetEmbeddedRules()
        {
            return DOM.RuleSet
            (
                DOM.Def
                (
                    EmbedSelector,
                    GetResetRules()
                )
            );
        }

        /// <summary>
        /// Standalone rules: the reset rules come first, then html at full width as inline-block
        /// and #aclclient_body with inputtextcolor text, zero margin and relative positioning.
        /// Concat keeps that order, and ToArray makes the result a Rule[].
        /// </summary>
        private Rule[] GetStandAloneRules()
        {
            return GetResetRules().Concat(DOM.RuleSet
            (
                DOM.Def
                (
                    "html",
                    DOM.Width("100%"),
                    DOM.Display("inline-block")
                ),
                DOM.Def
                (
                    "#aclclient_body",
                    DOM.Color(inputtextcolor),
                    DOM.Margin("0"),
                    DOM.Position("relative")
                )
            )).ToArray();
        }

        /// <summary>
        /// Selects between the two reset variants on each read, according to StandAlone.
        /// </summary>
        private Rule[] BasicRulesWithReset => StandAlone ? GetStandAloneRules() : GetEmbeddedRules();

        /// <summary>
        /// Utility classes. Inactive dims nested TileText to half-opacity text. TileText is 1.5rem
        /// and single-line with ellipsis, and its italic, bold and small variants include TileText
        /// and then override one property. Italic and Bold are standalone single-property classes.
        /// </summary>
        private Rule[] Rules10 {
            // W1c to W80c set widths of 1rem to 80rem, one per step, and H1c to H10c set heights
            // of 1rem to 10rem. For example, W12c gives 12rem. Icon uses iconsfontfamily at 2rem
            // with 0.25rem padding and line-height 1. InlineIcon keeps the text size.
            get {
                // Maxheight10 and Maxheight20 cap height at 10rem and 20rem and scroll vertically
                // past that. LabelText mirrors TileText but uses labelfontweight. Popup is
                // absolute at z-index 200 on backgroundcolor, and PopupRight adds right 0 to
                // anchor it to the right edge.
                return DOM.RuleSet(
                    DOM.Def(
                        $".{Inactive} .{TileText}",
                        DOM.Color(inputtextcolor.WithOpacity(0.5f))
                    ),
                    DOM.Def(
                        TileText,
                        DOM.FontWeight("normal"),
                        DOM.Padding("0 0.5rem 0 0"),
                        DOM.FontSize("1.5rem"),
                        DOM.Overflow("hidden"),
                        DOM.TextOverflow("ellipsis")
                    ),
                    DOM.Def(
                        TiletextItalic,
                        TileText,
                        DOM.FontStyle("italic")
                    ),
                    DOM.Def(
                        Italic,
                        DOM.FontStyle("italic")
                    ),
                    DOM.Def(
                        TileTextBold,
                        TileText,
                        DOM.FontWeight("bold")
                    ),
                    DOM.Def(
                        Bold,
                        DOM.FontWeight("bold")
                    ),
                    DOM.Def(
                        TileTextSmall,
                        TileText,
                        DOM.FontSize("1rem"),
                        DOM.Padding("0 0.25rem 0 0")
                    ),
                    DOM.Def(W1c, DOM.Width("1rem")),
                    DOM.Def(W2c, DOM.Width("2rem")),
                    DOM.Def(W3c, DOM.Width("3rem")),
                    DOM.Def(W4c, DOM.Width("4rem")),
                    DOM.Def(W5c, DOM.Width("5rem")),
                    DOM.Def(W6c, DOM.Width("6rem")),
                    DOM.Def(W7c, DOM.Width("7rem")),
                    DOM.Def(W8c, DOM.Width("8rem")),
                    DOM.Def(W9c, DOM.Width("9rem")),
                    DOM.Def(W10c, DOM.Width("10rem")),
                    DOM.Def(W11c, DOM.Width("11rem")),
                    DOM.Def(W12c, DOM.Width("12rem")),
                    DOM.Def(W13c, DOM.Width("13rem")),
                    DOM.Def(W14c, DOM.Width("14rem")),
                    DOM.Def(W15c, DOM.Width("15rem")),
                    DOM.Def(W16c, DOM.Width("16rem")),
                    DOM.Def(W17c, DOM.Width("17rem")),
                    DOM.Def(W18c, DOM.Width("18rem")),
                    DOM.Def(W19c, DOM.Width("19rem")),
                    DOM.Def(W20c, DOM.Width("20rem")),
                    DOM.Def(W21c, DOM.Width("21rem")),
                    DOM.Def(W22c, DOM.Width("22rem")),
                    DOM.Def(W23c, DOM.Width("23rem")),
                    DOM.Def(W24c, DOM.Width("24rem")),
                    DOM.Def(W25c, DOM.Width("25rem")),
                    DOM.Def(W26c, DOM.Width("26rem")),
                    DOM.Def(W27c, DOM.Width("27rem")),
                    DOM.Def(W28c, DOM.Width("28rem")),
                    DOM.Def(W29c, DOM.Width("29rem")),
                    DOM.Def(W30c, DOM.Width("30rem")),
                    DOM.Def(W31c, DOM.Width("31rem")),
                    DOM.Def(W32c, DOM.Width("32rem")),
                    DOM.Def(W33c, DOM.Width("33rem")),
                    DOM.Def(W34c, DOM.Width("34rem")),
                    DOM.Def(W35c, DOM.Width("35rem")),
                    DOM.Def(W36c, DOM.Width("36rem")),
                    DOM.Def(W37c, DOM.Width("37rem")),
                    DOM.Def(W38c, DOM.Width("38rem")),
                    DOM.Def(W39c, DOM.Width("39rem")),
                    DOM.Def(W40c, DOM.Width("40rem")),
                    DOM.Def(W41c, DOM.Width("41rem")),
                    DOM.Def(W42c, DOM.Width("42rem")),
                    DOM.Def(W43c, DOM.Width("43rem")),
                    DOM.Def(W44c, DOM.Width("44rem")),
                    DOM.Def(W45c, DOM.Width("45rem")),
                    DOM.Def(W46c, DOM.Width("46rem")),
                    DOM.Def(W47c, DOM.Width("47rem")),
                    DOM.Def(W48c, DOM.Width("48rem")),
                    DOM.Def(W49c, DOM.Width("49rem")),
                    DOM.Def(W50c, DOM.Width("50rem")),
                    DOM.Def(W51c, DOM.Width("51rem")),
                    DOM.Def(W52c, DOM.Width("52rem")),
                    DOM.Def(W53c, DOM.Width("53rem")),
                    DOM.Def(W54c, DOM.Width("54rem")),
                    DOM.Def(W55c, DOM.Width("55rem")),
                    DOM.Def(W56c, DOM.Width("56rem")),
                    DOM.Def(W57c, DOM.Width("57rem")),
                    DOM.Def(W58c, DOM.Width("58rem")),
                    DOM.Def(W59c, DOM.Width("59rem")),
                    DOM.Def(W60c, DOM.Width("60rem")),
                    DOM.Def(W61c, DOM.Width("61rem")),
                    DOM.Def(W62c, DOM.Width("62rem")),
                    DOM.Def(W63c, DOM.Width("63rem")),
                    DOM.Def(W64c, DOM.Width("64rem")),
                    DOM.Def(W65c, DOM.Width("65rem")),
                    DOM.Def(W66c, DOM.Width("66rem")),
                    DOM.Def(W67c, DOM.Width("67rem")),
                    DOM.Def(W68c, DOM.Width("68rem")),
                    DOM.Def(W69c, DOM.Width("69rem")),
                    DOM.Def(W70c, DOM.Width("70rem")),
                    DOM.Def(W71c, DOM.Width("71rem")),
                    DOM.Def(W72c, DOM.Width("72rem")),
                    DOM.Def(W73c, DOM.Width("73rem")),
                    DOM.Def(W74c, DOM.Width("74rem")),
                    DOM.Def(W75c, DOM.Width("75rem")),
                    DOM.Def(W76c, DOM.Width("76rem")),
                    DOM.Def(W77c, DOM.Width("77rem")),
                    DOM.Def(W78c, DOM.Width("78rem")),
                    DOM.Def(W79c, DOM.Width("79rem")),
                    DOM.Def(W80c, DOM.Width("80rem")),
                    DOM.Def(H1c, DOM.Height("1rem")),
                    DOM.Def(H2c, DOM.Height("2rem")),
                    DOM.Def(H3c, DOM.Height("3rem")),
                    DOM.Def(H4c, DOM.Height("4rem")),
                    DOM.Def(H5c, DOM.Height("5rem")),
                    DOM.Def(H6c, DOM.Height("6rem")),
                    DOM.Def(H7c, DOM.Height("7rem")),
                    DOM.Def(H8c, DOM.Height("8rem")),
                    DOM.Def(H9c, DOM.Height("9rem")),
                    DOM.Def(H10c, DOM.Height("10rem")),
                    DOM.Def(
                        TextAlignRight,
                        DOM.TextAlign("right")
                    ),
                    DOM.Def(
                        TextAlignCenter,
                        DOM.TextAlign("center")
                    ),
                    DOM.Def(
                        Nickname,
                        DOM.FontStyle("italic")
                    ),
                    DOM.Def(
                        Box,
                        DOM.BorderRadius("10px")
                    ),
                    DOM.Def
                    (
                        Icon,
                        DOM.FontFamily(iconsfontfamily),
                        DOM.FontSize("2rem"),
                        DOM.Padding("0.25rem"),
                        DOM.LineHeight("1")
                    ),
                    DOM.Def
                    (
                        InlineIcon,
                        DOM.FontFamily(iconsfontfamily),
                        DOM.PaddingRight("0.25rem"),
                        DOM.LineHeight("1")
                    ),
                    DOM.Def
                    (
                        $".{WithIcon}:before",
                        DOM.MarginRight("0.25em")
                    ),
                    DOM.Def(
                        TitleFont,
                        DOM.FontWeight(titlefontweight)
                    ),
                    DOM.Def(
                        MaterialIcons,
                        DOM.FontFamily("\"Material Icons\"")
                    ),
                    DOM.Def(
                        MarginLeft,
                        DOM.MarginLeft("1rem")
                    ),
                    DOM.Def(
                        Marginright,
                        DOM.MarginRight("1rem")
                    ),
                    DOM.Def(
                        Margintop,
                        DOM.MarginTop("1rem")
                    ),
                    DOM.Def(
                        Maxheight10,
                        DOM.MaxHeight("10rem"),
                        DOM.OverflowY("auto")
                    ),
                    DOM.Def(
                        Maxheight20,
                        DOM.MaxHeight("20rem"),
                        DOM.OverflowY("auto")
                    ),
                    DOM.Def(
                        LabelText,
                        DOM.FontWeight(labelfontweight),
                        DOM.FontSize("1.5rem"),
                        DOM.Overflow("hidden"),
                        DOM.TextOverflow("ellipsis")
                    ),
                    DOM.Def(
                        LabeltextItalic,
                        LabelText,
                        DOM.FontStyle("italic")
                    ),
                    DOM.Def(
                        LabelTextSmall,
                        LabelText,
                        DOM.FontSize("1rem")
                    ),
                    DOM.Def(
                        Light,
                        DOM.Color(inputtextcolor.WithOpacity(0.5f))
                    ),
                    DOM.Def(
                        Blue,
                        DOM.BackgroundColor("blue")
                    ),
                    DOM.Def(
                        Center,
                        DOM.TextAlign("center")
                    ),
                    DOM.Def(
                        Popup,
                        DOM.Color(inputtextcolor),
                        DOM.Position("absolute"),
                        DOM.ZIndex("200"),
                        DOM.BackgroundColor(backgroundcolor)
                    ),
                    DOM.Def(
                        PopupRight,
                        Popup,
                        DOM.Right("0")
                    ),
                    DOM.Def(
                        FloatRight,
                        DOM.Float("right")
                    )
                );
            }
        }

        /// <summary>
        /// Text rule shared by the input fields and by the date and length separators, so
        /// separators line up with the typed digits. The font is inputfontsize and the top padding
        /// is inputlabelheight, which pushes text below the raised label. With the defaults the
        /// left padding is 0.2rem.
        /// </summary>
        public Rule InputTextDef(string selector)
        {
            return DOM.Def(
                selector,
                DOM.FontSize(inputfontsize),
                DOM.Padding($"{inputlabelheight} 0 0 {inputpadding}"),
                DOM.Color(inputtextcolor)
            );
        }

        /// <summary>
        /// Floating-label input. An empty field shows the label at full input size, pushed down
        /// into the text area by InputEmptyLabelDef. The "&amp;.Empty &gt; label" selector has one
        /// more class than "&gt; label", so it beats InputLabelDef while the Empty class is
        /// present, whatever the order.
        /// </summary>
        private Rule[] Rules20 {
            // When the field is filled or focused, the label shrinks to inputlabelfontsize at the
            // top, using the focus weight and brandcolor1. The input's bottom border switches from
            // labelcolor to brandcolor2 on focus. A trailing span holds an icon-font glyph pinned
            // 0.3rem from the right.
            get {
                // The checkbox variant hides the input's border and draws a glyph from
                // Icons.Content in ::before, swapping BoxEmpty for BoxChecked when the Checked
                // class is present. Big raises the glyph to 3rem and moves the label from 2rem to
                // 3.5rem, and Required colors the glyph and label brandcolor2. The standalone
                // Checkbox rule repeats the glyph swap with 0.3rem padding.
                return DOM.RuleSet(
                    DOM.Def(
                        $"{EmbedSelector} .{Input}",
                        DOM.Position("relative"),
                        DOM.Height("3.5rem"),
                        DOM.Padding($"0rem {inputpadding} 0rem {inputpadding}"),
                        InputTextDef("> input, > textarea"),
                        DOM.Def(
                            ">input, >textarea",
                            DOM.Border("none"),
                            DOM.BorderBottom($"1px solid {labelcolor}")
                        ),
                        DOM.Def(
                            "> input",
                            DOM.TextOverflow("ellipsis")
                        ),
                        DOM.Def(
                            "> input:focus",
                            DOM.BorderBottom($"1px solid {brandcolor2}")
                        ),
                        InputEmptyLabelDef("&." + Empty + " > label"),
                        InputLabelDef("> label"),
                        DOM.Def(
                            $"> input.{Focus} ~ label",
                            DOM.PaddingTop(inputlabelpaddingtop),
                            DOM.FontSize(inputlabelfontsize),
                            DOM.FontWeight(labelinputfocusfontweight),
                            DOM.Color(brandcolor1)
                        ),
                        DOM.Def(
                            $"> textarea.{Focus} ~ label",
                            DOM.PaddingTop(inputlabelpaddingtop),
                            DOM.FontSize(inputlabelfontsize),
                            DOM.FontWeight(labelinputfocusfontweight),
                            DOM.Color(brandcolor1)
                        ),
                        DOM.Def(
                            "> span",
                            DOM.FontFamily(iconsfontfamily),
                            DOM.Width(inputlabelheight),
                            DOM.Right("0.3rem"),
                            DOM.Position("absolute")
                        ),
                        DOM.Def(
                            $"&.{Checkbox}",
                            DOM.Def(
                                "> input",
                                DOM.BorderBottomColor("transparent")
                            ),
                            DOM.Def(
                                $"> input.{Focus}",
                                DOM.BorderBottom($"1px solid {brandcolor2}")
                            ),
                            DOM.Def(
                                "&::before",
                                Icons.Content.BoxEmpty,
                                DOM.Position("absolute"),
                                DOM.Display("block"),
                                DOM.FontFamily(iconsfontfamily),
                                DOM.Top(inputlabelheight),
                                DOM.FontSize(inputfontsize),
                                DOM.Cursor("pointer")
                            ),
                            DOM.Def(
                                $"&.{Big}::before",
                                DOM.Top("0rem"),
                                DOM.FontSize("3rem")
                            ),
                            DOM.Def(
                                $"&.{Required}::before",
                                DOM.Color(brandcolor2)
                            ),
                            DOM.Def(
                                $"&.{Checked}::before",
                                Icons.Content.BoxChecked
                            ),
                            DOM.Def(
                                "> input"
                            ),
                            DOM.Def(
                                $"> label, > input.{Focus} ~ label",
                                DOM.Color(labelcolor),
                                DOM.Left("2rem"),
                                DOM.Top(inputlabelheight),
                                DOM.FontSize(inputfontsize)
                            ),
                            DOM.Def(
                                $"&.{Big} > label, &.{Big} > input.{Focus} ~ label",
                                DOM.Left("3.5rem")
                            ),
                            DOM.Def(
                                $"&.{Required} > label",
                                DOM.Color(brandcolor2)
                            ),
                            DOM.Def(
                                $"&.{Checked} > label, > input.{Focus} ~ label",
                                DOM.FontWeight("normal"),
                                DOM.Color(brandcolor1)
                            )
                        )
                    ),
                    DOM.Def
                    (
                        Checkbox,
                        DOM.Cursor("pointer"),
                        DOM.Def
                        (
                            "&::before",
                            DOM.FontFamily(iconsfontfamily),
                            Icons.Content.BoxEmpty,
                            DOM.PaddingRight("0.3rem")
                        ),
                        DOM.Def
                        (
                            $"&.{Checked}::before",
                            Icons.Content.BoxChecked
                        ),
                        DOM.Def
                        (
                            $"&.{Required}::before",
                            DOM.Color(brandcolor2)
                        )
                    )
                );
            }
        }

        /// <summary>
        /// Empty-field label state. The label is drawn at inputfontsize and pushed down by
        /// inputlabelheight so it sits where typed text would. It uses labelcolor and
        /// labelinputemptyfontstyle, which is "normal" by default.
        /// </summary>
        public Rule InputEmptyLabelDef(string selector)
        {
            return DOM.Def(
                selector,
                DOM.Color(labelcolor),
                DOM.PaddingTop(inputlabelheight),
                DOM.FontSize(inputfontsize),
                DOM.FontStyle(labelinputemptyfontstyle)
            );
        }

        /// <summary>
        /// Raised-label state. The label is absolute at top 0 with pointer-events none, so clicks
        /// reach the input underneath. It uses the small label font on a single line, cut with
        /// ellipsis. TransitionShort animates the change from the empty state.
        /// </summary>
        public Rule InputLabelDef(string selector)
        {
            // With the defaults the padding is "0.2rem 0.4rem 0 0.2rem": top inputlabelpaddingtop,
            // right 2 × inputpadding, bottom 0 and left inputpadding. The date and length
            // containers reuse this rule and then undo its overflow clipping with OverflowLabel.
            return DOM.Def(
                selector,
                DOM.FontWeight(labelinputfontweight),
                DOM.Color(labelcolor),
                DOM.FontSize(inputlabelfontsize),
                DOM.Padding($"{inputlabelpaddingtop} {2 * inputpadding} 0 {inputpadding}"),
                DOM.Position("absolute"),
                DOM.PointerEvents("none"),
                DOM.Top("0px"),
                TransitionShort,
                DOM.Overflow("hidden"),
                DOM.TextOverflow("ellipsis"),
                DOM.WhiteSpace("nowrap"),
                DOM.Display("block"),
                DOM.Width("100%")
            );
        }

        /// <summary>
        /// Side-menu entries. After Init_Waiver, the normal background is paneltextcolor
        /// ("#ffffff"), the hover and keyboard-focus background is brandcolor2, and the active
        /// background is "#303030". The active entry also gets brandcolor1 text and a 0.5rem left
        /// border in tabcolor.
        /// </summary>
        private Rule[] Rules14 {
            get {
                // MenuIcon's ::before draws an Icon glyph in lightgray. MenuLabel builds on
                // LabelText with uppercase 1.25rem text, and MenuText is 1.5rem. Both inherit
                // their color from the panel, so the panel's state colors reach them.
                return DOM.RuleSet(
                    DOM.Def(
                        MenuPanel,
                        DOM.Color(menutextcolor),
                        DOM.BackgroundColor(menubackgroundnormal),
                        DOM.Padding("0.5rem 1.5rem"),
                        DOM.Def(
                            $"&.{Focus}",
                            DOM.BackgroundColor(menubackgroundhover),
                            TransitionLong
                        ),
                        DOM.Def(
                            $"&:hover",
                            DOM.BackgroundColor(menubackgroundhover),
                            TransitionLong
                        ),
                        DOM.Def(
                            $"&.{Active}",
                            DOM.Color(brandcolor1),
                            DOM.BackgroundColor(menubackgroundactive),
                            DOM.BorderLeft("0.5rem solid " + tabcolor),
                            TransitionLong
                        )
                    ),
                    DOM.Def(
                        $".{MenuIcon}:before",
                        Icon,
                        DOM.Color("lightgray"),
                        DOM.Padding("0.5rem 0.5rem 0 0"),
                        DOM.LineHeight("1")
                    ),
                    DOM.Def(
                        MenuLabel,
                        LabelText,
                        DOM.FontSize("1.25rem"),
                        DOM.TextTransform("uppercase"),
                        DOM.Color("inherit"),
                        DOM.Padding("0.5rem 0 0 0rem")
                    ),
                    DOM.Def(
                        MenuText,
                        DOM.FontSize("1.5rem"),
                        DOM.Color("inherit"),
                        DOM.Padding("1rem 0 0 0.5rem")
                    )
                );
            }
        }

        /// <summary>
        /// Returns a rule with no selector: a top-to-bottom three-stop gradient, with no-repeat.
        /// With the defaults the image is "linear-gradient(#00b3ee, #7a43b6 50%, #c3325f)", so the
        /// middle color is fixed at 50% and the ends blend toward it.
        /// </summary>
        public Rule GradientVerticalThreeColors(string start_color = "#00b3ee", string mid_color = "#7a43b6", string color_stop = "50%", string end_color = "#c3325f")
        {
            return DOM.Def(
                DOM.BackgroundImage($"linear-gradient({start_color}, {mid_color} {color_stop}, {end_color})"),
                DOM.BackgroundRepeat("no-repeat")
            );
        }

        /// <summary>
        /// Full-cover background. img_uri is inserted verbatim inside url(), so any quoting or
        /// escaping the URI needs must already be in the argument. Position defaults to center and
        /// attachment to fixed.
        /// </summary>
        public Rule CoverBackground(string img_uri, string background_top = "center", string background_left = "center", string background_attachment = "fixed")
        {
            return DOM.Def(
                DOM.Background($"url({img_uri}) no-repeat unquote({background_top}) unquote({background_left}) unquote({background_attachment})"),
                DOM.BackgroundSize("cover")
            );
        }

        /// <summary>
        /// A selector-less block that hides content visually: absolutely positioned, 1px by 1px,
        /// overflow hidden and clipped to an empty rectangle. The element stays in the document.
        /// </summary>
        public Rule ElementInvisible
        {
            get
            {
                return DOM.Def(
                    DOM.Position("absolute !important"),
                    DOM.Width("1px"),
                    DOM.Height("1px"),
                    DOM.Overflow("hidden"),
                    DOM.Clip("rect(0, 0, 0, 0)")
                );
            }
        }

        /// <summary>
        /// The counterpart of ElementInvisible. It restores static positioning, auto size, visible
        /// overflow and auto clip. Both use !important on position so they override other position
        /// rules.
        /// </summary>
        public Rule ElementInvisibleOff
        {
            get
            {
                return DOM.Def(
                    DOM.Position("static !important"),
                    DOM.Height("auto"),
                    DOM.Width("auto"),
                    DOM.Overflow("visible"),
                    DOM.Clip("auto")
                );
            }
        }

        /// <summary>
        /// Vertical centering. Top 50% moves the element's top edge to the parent's middle, and
        /// translateY(-50%) shifts it up by half its own height. The parent needs a positioned
        /// ancestor for the absolute placement to apply.
        /// </summary>
        public Rule VerticalCenter
        {
            get
            {
                return DOM.Def(
                    DOM.Position("absolute"),
                    DOM.Top("50%"),
                    DOM.Transform("translateY(-50%)")
                );
            }
        }

        /// <summary>
        /// Horizontal version of the same trick, using left 50% and translateX(-50%).
        /// </summary>
        public Rule HorizontalCenter
        {
            get
            {
                return DOM.Def(
                    DOM.Position("absolute"),
                    DOM.Left("50%"),
                    DOM.Transform("translateX(-50%)")
                );
            }
        }

        /// <summary>
        /// Centers on both axes. For example, a 20rem-wide box has its left edge at the parent's
        /// midpoint and is shifted 10rem back. LoginContainer uses this rule.
        /// </summary>
        public Rule AbsoluteCenter
        {
            get
            {
                return DOM.Def(
                    DOM.Position("absolute"),
                    DOM.Top("50%"),
                    DOM.Left("50%"),
                    DOM.Transform("translate(-50%, -50%)")
                );
            }
        }

        /// <summary>
        /// The two shared transition classes: long is all 0.4s ease-out and short is all 0.2s
        /// ease-out. Other rules also pass these Style values into their own Defs (side panels,
        /// menu states, labels, ActionPanel).
        /// </summary>
        private Rule[] Rules2 {
            get {
                return DOM.RuleSet(
                    DOM.Def(
                        TransitionLong,
                        DOM.Transition("all 0.4s ease-out 0s")
                    ),
                    DOM.Def(
                        TransitionShort,
                        DOM.Transition("all 0.2s ease-out 0s")
                    )
                );
            }
        }

        /// <summary>
        /// Tile and list rows. TilePanel is white with a tilebackgroundborder bottom line and a
        /// tilebackgroundhover background on hover. Listpanel adds tabcolor text on a
        /// listbackgroundhover background when hovered, and its Active state is
        /// tilebackgroundnormal.
        /// </summary>
        private Rule[] Rules28 {
            get {
                // ActionPanel animates with TransitionLong. Its ActionIcon and ActionLabel
                // children are forced to inherited color and a transparent background, even on
                // hover, so the panel's own hover shows through. ActionIcon builds on LabelIcon
                // (Icon, brandcolor1, 1rem padding). SmallActionIcon reuses ActionIcon at 1rem.
                return DOM.RuleSet(
                    DOM.Def(
                        TilePanel,
                        DOM.BackgroundColor(tilebackgroundnormal),
                        DOM.BorderBottom("1px solid " + tilebackgroundborder),
                        DOM.Padding("0rem"),
                        DOM.Padding("0.5rem 1.5rem"),
                        DOM.Def(
                            "&:hover",
                            DOM.BackgroundColor(tilebackgroundhover)
                        ),
                        DOM.Def(
                            $"&.{Active}"
                        )
                    ),
                    DOM.Def(
                        Listpanel,
                        DOM.BorderBottom("1px solid " + backgroundcolor),
                        DOM.BorderBottom("1px solid " + tilebackgroundborder),
                        DOM.Padding("0rem"),
                        DOM.Padding("0.5rem 1.5rem"),
                        DOM.Def(
                            "&:hover",
                            DOM.Color(tabcolor),
                            DOM.BackgroundColor(listbackgroundhover)
                        ),
                        DOM.Def(
                            $"&.{Active}",
                            DOM.BackgroundColor(tilebackgroundnormal)
                        )
                    ),
                    DOM.Def(
                        PortalHeaderIcon,
                        MenuIcon
                    ),
                    DOM.Def(
                        PortalHeaderLabel,
                        MenuLabel
                    ),
                    DOM.Def(
                        ActionPanel,
                        TransitionLong,
                        DOM.Color(brandcolor1),
                        DOM.PaddingRight("0.5rem"),
                        DOM.Def(
                            "&:hover",
                            DOM.Color(tabcolor),
                            DOM.BackgroundColor(actionpanelbackgroundhover)
                        )
                    ),
                    DOM.Def(
                        $".{ActionPanel} > .{ActionIcon}, .{ActionPanel} > .{ActionLabel}",
                        DOM.Color("inherit"),
                        DOM.BackgroundColor("transparent"),
                        DOM.Def(
                            "&:hover",
                            DOM.Color("inherit"),
                            DOM.BackgroundColor("transparent")
                        )
                    ),
                    DOM.Def(
                        ActionIcon,
                        LabelIcon,
                        DOM.Def(
                            $"&.{Active}",
                            DOM.BackgroundColor(brandcolor2)
                        ),
                        DOM.Def(
                            "&:hover",
                            DOM.Color(brandcolor2),
                            DOM.BackgroundColor(actionpanelbackgroundhover)
                        )
                    ),
                    DOM.Def(
                        ActionLabel,
                        LabelText,
                        DOM.Color(brandcolor1),
                        DOM.Padding("1rem")
                    ),
                    DOM.Def(
                        SmallActionIcon,
                        ActionIcon,
                        DOM.FontSize("1rem")
                    ),
                    DOM.Def(
                        LabelIcon,
                        Icon,
                        DOM.Color(brandcolor1),
                        DOM.Padding("1rem")
                    )
                );
            }
        }

        #region Waiver
        // Base theme colors
        private Rgba missing_input_color;

        /// <summary>
        /// Created at the end of the constructor. Its Rules and Content glyph declarations are used
        /// by IconRules and the checkbox rules.
        /// </summary>
        private Icons Icons;

        /// <summary>
        /// Set from the constructor argument. It chooses the page sizing in Rules40 and the
        /// WaiverContainer and SplashBox overflow rules in Rules60.
        /// </summary>
        private bool FloatingPage;

        /// <summary>
        /// Base Styles that are used throughout the Component; 
        /// </summary>

        private void Init_Waiver()
        {
            // Last theme pass. It replaces fonts with basefont and installs the waiver palette.
            // Colors computed here use the new brand colors, but values derived earlier, such as
            // backgroundinvers, button_hover_color and main_headerfooterbackground, keep their
            // earlier results.
            basefont = "\"Roboto\"";
            labelfontfamily = basefont;
            titlefontfamily = basefont;
            brandcolor1 = "#2e434d";
            brandcolor2 = "#00557c";
            // The panel background follows the new brandcolor2, with panel text as its contrasting
            // value. Menu normal background then reuses paneltextcolor.
            panelbackground = brandcolor2;
            paneltextcolor = "#ffffff";
            backgroundcolor = "#ffffff";
            // Parsed and then lightened by 0.2, the Lighten amount given.
            pricecolor = Rgba.Parse("#342d6e").Lighten(0.2f);
            specialpricecolor = "#ed1a2c";
            // The label color is brandcolor1 at 40% opacity. It is used for unfocused labels,
            // input bottom borders and Selectable text.
            labelcolor = brandcolor1.WithOpacity(0.4f);
            inputtextcolor = "#000000";
            tabcolor = brandcolor2.Darken(0);
            tilebackgroundnormal = "#ffffff";
            // Set only here, and read by the TilePanel and Listpanel bottom borders.
            tilebackgroundborder = "#707070";
            menubackgroundnormal = paneltextcolor;
            menubackgroundactive = "#303030";
            // Menu hover follows brandcolor2 and active uses a fixed dark value. These replace the
            // defaults derived from backgroundinvers.
            menubackgroundhover = brandcolor2;
            menubackgroundborder = "transparent";
            // 15% opacity brandcolor2. The next three fields alias it, so the active, tile hover
            // and action panel hover backgrounds share one color.
            selectbackgroundcolor = brandcolor2.WithOpacity(0.15f);
            activebackgroundcolor = selectbackgroundcolor;
            tilebackgroundhover = selectbackgroundcolor;
            actionpanelbackgroundhover = selectbackgroundcolor;
            textfontfamily = basefont;
            titlefontfamily = basefont;
            titlefontweight = "700";
            // Shared height for the normal and sticky footers. The sticky content's bottom equals
            // it, so the content ends exactly where the footer begins.
            waiver_container_footer_height = "3.5rem";
            button_border_width = "0.2rem";
            // Duration for the page slide transitions of WaiverContainer and SplashBox in Rules60.
            animate_duration = "0.4s";
            // Warning color for unfilled required fields. It is used by every rule built around
            // the Missing class and by MissingFieldsText.
            missing_input_color = "#c00000";
        }

        /// <summary>
        /// Cartesian product of selectors, iterating parents first. For example, parents {".a",
        /// ".b"}, children {"x", "y"} and combinator " &gt; " give ".a &gt; x", ".a &gt; y", ".b
        /// &gt; x", ".b &gt; y". An empty side gives an empty result. Evaluation is deferred until
        /// enumerated.
        /// </summary>
        private static IEnumerable<string> Combine(IEnumerable<string> parents, IEnumerable<string> children, string combinator)
        {
            return parents.SelectMany(p => children.Select(c => p + combinator + c));
        }

        /// <summary>
        /// Returns the params array itself, so a selector list can be written inline as arguments.
        /// </summary>
        private static string[] Selectors(params string[] selectors)
        {
            return selectors;
        }

        /// <summary>
        /// Joins selectors into one CSS selector list. For example, {".a", ".b"} becomes ".a, .b",
        /// and an empty input gives "".
        /// </summary>
        private static string MultipleSelectors(IEnumerable<string> selectors)
        {
            return string.Join(", ", selectors);
        }

        /// <summary>
        /// Shared button base: 1rem top margin and centered, uppercase, weight-800 text.
        /// SimpleActionButton and ActionButton include it, and a new getter call builds a new rule
        /// each time.
        /// </summary>
        public Rule BaseButton
        {
            get
            {
                return DOM.Def(
                    DOM.MarginTop("1rem"),
                    DOM.TextAlign("center"),
                    DOM.TextTransform("uppercase"),
                    DOM.FontWeight("800")
                );
            }
        }

        /// <summary>
        /// 0.5rem top margin, shared by FieldConfirmationLabel and FieldConfirmationText.
        /// </summary>
        public Rule FieldConfirmation
        {
            get
            {
                return DOM.Def(
                    DOM.MarginTop("0.5rem")
                );
            }
        }

        /// <summary>
        /// Metric input sizing. DoubleMetric lays out its direct div children in a flex row with
        /// 50% basis each. The Cm, Lbs and Kg wrappers cap their direct input at 4em, which scales
        /// with the font size.
        /// </summary>
        private Rule[] InputFields {
            get {
                return DOM.RuleSet(
                    DOM.Def(
                        DoubleMetric,
                        DOM.Display("flex"),
                        DOM.Def(
                            ">div",
                            DOM.FlexBasis("50%")
                        )
                    ),
                    DOM.Def(
                        $".{Cm}>input",
                        DOM.Width("4em")
                    ),
                    DOM.Def(
                        $".{Lbs}>input",
                        DOM.Width("4em")
                    ),
                    DOM.Def(
                        $".{Kg}>input",
                        DOM.Width("4em")
                    )
                );
            }
        }

        /// <summary>
        /// Fixed widths for digit-count inputs: 1.7rem for one digit (feet), 2.6rem for two (day,
        /// month, inches) and 4.5rem for four (year).
        /// </summary>
        private static Declaration OneDigitInputWidth => DOM.Width("1.7rem");
        private static Declaration TwoDigitInputWidth => DOM.Width("2.6rem");
        private static Declaration FourDigitInputWidth => DOM.Width("4.5rem");

        /// <summary>
        /// Builds a rule for the container's label that undoes InputLabelDef's clipping by making
        /// overflow visible, text-overflow initial and keeping nowrap. A null subselector
        /// concatenates as empty, giving "&amp; .Input-class &gt; label". Passing ".focus-class"
        /// inserts it right after the &amp;.
        /// </summary>
        private Rule OverflowLabel(string subselector = null)
        {
            return DOM.Def(
                "&" + subselector + InputLabelSubSelector,
                DOM.Overflow("visible"),
                DOM.TextOverflow("initial"),
                DOM.WhiteSpace("nowrap")
            );
        }
        /// <summary>
        /// Clips the overflowing digits of the direct input without an ellipsis, so the narrow day,
        /// month, year, feet and inches fields never show "...".
        /// </summary>
        private static Rule TextClipInputChild => DOM.Def("&>input", DOM.TextOverflow("clip"));

        /// <summary>
        /// Gives ":not(.class)", using the date component's Empty class name, so a rule applies
        /// only once the date has some value.
        /// </summary>
        private string NotDateInputEmptySelector => $":not(.{DateInputBaseComponent<DateOnly>.Styles.Empty})";
        /// <summary>
        /// Starts with a space, so it is a descendant step. Appending it to "&amp;" or
        /// "&amp;:not(...)" targets the label of any Input inside the container.
        /// </summary>
        private string InputLabelSubSelector => $" .{Input} > label";

        /// <summary>
        /// Same pattern as NotDateInputEmptySelector, using the imperial length component's Empty
        /// class.
        /// </summary>
        private string NotImperialLengthInputEmptySelector => $":not(.{ImperialLengthInputComponent.Styles.Empty})";

        /// <summary>
        /// The &amp; comes last, so the enclosing selector is placed after the ancestors. The
        /// element turns missing_input_color when a Missing element inside a WaiverContainer
        /// encloses it. Both Selectable and SelectableTitle embed it.
        /// </summary>
        public Rule WaiverContainerMissingColorDef => DOM.Def(
            $".{WaiverContainer} .{Missing} &",
            DOM.Color(missing_input_color)
        );

        /// <summary>
        /// Waiver page rules. The body gets a white background and 1rem/1.2 text. SplashBox and
        /// WaiverContainer are centered 32rem columns. Signature canvases are 30rem by 12rem, or
        /// 6rem by 3rem for the small pad. Under Missing, empty canvases and tap areas turn a
        /// pinkish gray, and the div following an empty canvas is hidden.
        /// </summary>
        private Rule[] Rules60 {
            // The footer buttons combine flex-basis 0 with flex-grow 1, so two buttons split the
            // footer equally. The Missing selectors color input borders and labels, including the
            // date and length containers. FloatingPage chooses between relative-only and
            // full-height, internally scrolling containers. The sticky content spans from top 0 to
            // the footer height above the bottom.
            get {
                // The confirmation popups give each child div 25% width and the first child 50%,
                // so three children fill the row. Page transitions slide by ±100% according to
                // AnimateForward or AnimateBackward. In the date and length containers, each
                // InputLabelDef is followed by an OverflowLabel for the same selector, and the
                // separators are hidden while the component is Empty and not focused within.
                return DOM.RuleSet(
                    DOM.Def(
                        $"body#{HTMLAdapter.DefaultAppContainerID}",
                        DOM.BackgroundColor("white"),
                        DOM.FontSize("1rem"),
                        DOM.LineHeight("1.2")
                    ),
                    DOM.Def(
                        SplashBox,
                        DOM.Margin("auto"),
                        DOM.Padding("1rem"),
                        DOM.Width("32rem"),
                        DOM.TextAlign("center"),
                        DOM.BackgroundColor("white")
                    ),
                    DOM.Def(
                        Logo
                    ),
                    DOM.Def(
                        WaiverContainer,
                        DOM.Margin("auto"),
                        DOM.Width("32rem"),
                        DOM.BackgroundColor("white"),
                        DOM._WebkitOverflowScrolling("touch")
                    ),
                    DOM.Def(
                        $".{SignaturePad} canvas, .{SignaturePad} .{SignaturePadTap}",
                        DOM.Width("30rem"),
                        DOM.Height("12rem"),
                        DOM.BackgroundColor("#e0e0e0")
                    ),
                    DOM.Def(
                        $".{SignaturePadSmall} canvas, .{SignaturePadSmall} .{SignaturePadTap}",
                        DOM.Width("6rem"),
                        DOM.Height("3rem"),
                        DOM.BackgroundColor("#e0e0e0")
                    ),
                    DOM.Def(
                        $".{SignaturePad}.{Missing} canvas.{Empty}, .{SignaturePadSmall}.{Missing} canvas.{Empty}, .{SignaturePad}.{Missing} .{SignaturePadTap}, .{SignaturePadSmall}.{Missing} .{SignaturePadTap}",
                        DOM.BackgroundColor("#ffe0e0")
                    ),
                    DOM.Def(
                        $".{SignaturePadSmall}",
                        DOM.Display("flex"),
                        DOM.Direction("rtl")
                    ),
                    DOM.Def(
                        $".{SignaturePad} canvas.{Empty} + div, .{SignaturePadSmall} canvas.{Empty} + div",
                        DOM.Visibility("hidden")
                    ),
                    DOM.Def(
                        SimpleActionButton,
                        BaseButton,
                        DOM.Border($"{button_border_width} solid #e0e0e0"),
                        DOM.Padding("0.5rem 1rem"),
                        DOM.Color("#404040"),
                        DOM.Def(
                            $"&:hover, &.{FocusKeyboard}",
                            DOM.BackgroundColor("#a0a0a0"),
                            DOM.Cursor("pointer"),
                            DOM.Color("#ffffff")
                        )
                    ),
                    DOM.Def(
                        ActionButton,
                        BaseButton,
                        DOM.Border($"{button_border_width} solid #b9151b"),
                        DOM.Padding("0.5rem 1rem"),
                        DOM.BackgroundColor("#1b1b1b"),
                        DOM.Color("#A6A6A6"),
                        DOM.Def(
                            $"&:hover, &.{FocusKeyboard}",
                            DOM.BackgroundColor("#1b1b1b"),
                            DOM.Cursor("pointer"),
                            DOM.Color("#ffffff")
                        )
                    ),
                    DOM.Def(
                        FooterActionButton,
                        ActionButton
                    ),
                    DOM.Def(
                        SimpleFooterActionButton,
                        SimpleActionButton
                    ),
                    DOM.Def(
                        $".{FooterActionButton}, .{SimpleFooterActionButton}",
                        DOM.Padding("1rem"),
                        DOM.Margin("0px"),
                        DOM.FlexBasis("0"),
                        DOM.FlexGrow("1")
                    ),
                    DOM.Def(
                        FullwidthFooterActionButton,
                        FooterActionButton
                    ),
                    DOM.Def(
                        SpecialFont,
                        DOM.FontFamily("'Raleway', sans-serif"),
                        DOM.TextTransform("uppercase"),
                        DOM.LineHeight("1.4rem"),
                        DOM.FontWeight("800")
                    ),
                    DOM.Def(
                        MissingFieldsText,
                        DOM.Color(missing_input_color)
                    ),
                    DOM.Def(
                        $".{WaiverContainer} .{Input}.{Missing} \n" +
                        $",.{WaiverContainer} .{Missing}.{DateInputBaseComponent<DateOnly>.Styles.Container} > .{Input}\n" +
                        $",.{WaiverContainer} .{Missing} > .{ImperialLengthInputComponent.Styles.Container} > .{Input}\n",
                        DOM.Def(
                            "& > input",
                            DOM.BorderBottomColor(missing_input_color)
                        ),
                        DOM.Def(
                            "& > label",
                            DOM.Color(missing_input_color),
                            DOM.FontWeight("normal")
                        )
                    ),
                    DOM.Def(
                        $".{WaiverContainer} .{Checkbox}.{Missing}",
                        DOM.Color(missing_input_color)
                    ),
                    DOM.Def(
                        FieldConfirmationLabel,
                        FieldConfirmation,
                        DOM.Color("#c0c0c0"),
                        DOM.Width("12rem")
                    ),
                    DOM.Def(
                        FieldConfirmationText,
                        FieldConfirmation,
                        DOM.MarginLeft("1rem"),
                        DOM.FontSize("1.2em"),
                        DOM.Width("17rem")
                    ),
                    DOM.Def(
                        RegistrationPanel,
                        DOM.MarginTop("2rem"),
                        DOM.MarginLeft("2rem"),
                        DOM.BackgroundColor("#EEEEEE"),
                        DOM.Border("3px solid #b9151b"),
                        DOM.BorderRadius("5px 30px 30px 30px"),
                        DOM.Padding("0.75rem 0.75rem"),
                        DOM.Position("relative"),
                        DOM.Def(
                            $"&:hover",
                            DOM.BackgroundColor("white"),
                            DOM.BorderColor("#E9353E"),
                            DOM.BoxShadow("0.1rem 0.1rem 2rem rgba(255, 255, 255, 0.9)")
                        ),
                        DOM.Def(
                            $"&.{AnimateLeaveActive}",
                            DOM.Transition("opacity 0.5s cubic-bezier(0.92, 0.16, 1, -0.02), transform 0.5s ease")
                        ),
                        DOM.Def(
                            $"&.{AnimateLeaveTo}",
                            DOM.ZIndex("1000"),
                            DOM.Opacity("0"),
                            DOM.Transform("scale(0.1)"),
                            DOM.TransformOrigin("top left")
                        ),
                        DOM.Def(
                            $"&.{AnimateMoveActive}",
                            DOM.Transition("transform 0.5s ease")
                        )
                    ),
                    DOM.Def(
                        Selected,
                        DOM.MarginLeft("1rem"),
                        DOM.Color(inputtextcolor),
                        DOM.FontSize("1.5rem"),
                        DOM.Padding("1px")
                    ),
                    DOM.Def(
                        Selectable,
                        DOM.Padding("1px"),
                        DOM.MarginLeft("1rem"),
                        DOM.Color(labelcolor),
                        DOM.FontSize("1.5rem"),
                        DOM.Def(
                            $"&:hover",
                            DOM.BackgroundColor("#a8a8a8"),
                            DOM.Color("#3b3b3b")
                        ),
                        WaiverContainerMissingColorDef
                    ),
                    DOM.Def(
                        SelectableTitle,
                        DOM.FontFamily(labelfontfamily),
                        DOM.FontWeight(labelinputfontweight),
                        DOM.Color(labelcolor),
                        DOM.FontSize(inputlabelfontsize),
                        DOM.MarginLeft("0.5rem"),
                        DOM.MarginTop("0.5rem"),
                        DOM.MarginBottom("0.5rem"),
                        WaiverContainerMissingColorDef
                    ),
                    DOM.Def(
                        WhiteBackground,
                        DOM.BackgroundColor("#ffffff")
                    ),
                    DOM.Def(
                        TabViewComponent.Styles.Container,
                        DOM.Display("flex"),
                        DOM.FlexDirection("column"),
                        DOM.Height("100%"),
                        DOM.Width("100%")
                    ),
                    DOM.Def(
                        TabViewComponent.Styles.Tabs,
                        DOM.Flex("none"),
                        DOM.Display("flex"),
                        DOM.FlexDirection("row"),
                        DOM.BorderBottom($"1px solid {"gray"}"),
                        DOM.MarginBottom("1rem")
                    ),
                    DOM.Def(
                        TabViewComponent.Styles.Content,
                        DOM.FlexGrow("1"),
                        DOM.OverflowY("scroll"),
                        DOM.Display("flex")
                    ),
                    DOM.Def(
                        WaiverDocumentsList,
                        DOM.Display("flex"),
                        DOM.FlexDirection("row"),
                        DOM.FlexWrap("wrap"),
                        DOM.AlignContent("flex-start")
                    ),
                    DOM.Def(
                        WaiverTemplateName,
                        DOM.BackgroundColor("gray"),
                        DOM.Color("white"),
                        DOM.Padding("0.5rem"),
                        DOM.Width("100%")
                    ),
                    DOM.Def(
                        TabViewComponent.Styles.Tab,
                        DOM.Cursor("pointer"),
                        DOM.Padding("0.5rem 1rem"),
                        DOM.Def(
                            TabViewComponent.Styles.Active,
                            DOM.Border($"1px solid gray"),
                            DOM.BackgroundColor("white"),
                            DOM.BorderBottomColor("transparent"),
                            DOM.BorderRadius("0.2rem 0.2rem 0 0"),
                            DOM.MarginBottom("-1px")
                        ),
                        DOM.Def(
                            $"&:hover, &.{FocusKeyboard}",
                            DOM.BackgroundColor("#404040")
                        )
                    ),
                    DOM.Def(
                        TabViewComponent.Styles.TabMarker,
                        DOM.Height("0.2rem"),
                        DOM.BackgroundColor("#638b5c"),
                        DOM.Def(
                            $"&.{AnimateMoveActive}",
                            DOM.Transition("transform 0.5s ease")
                        )
                    ),
                    DOM.Def(
                        SectionButton,
                        DOM.TextTransform("uppercase"),
                        DOM.FontSize("1rem"),
                        DOM.Padding("1rem"),
                        DOM.Color("green"),
                        DOM.Def(
                            "&:hover",
                            DOM.Color("white"),
                            DOM.BackgroundColor("green")
                        )
                    ),
                    DOM.Def(
                        $".{Animatebuttonleft}, .{Animatebuttonright}",
                        DOM.BackgroundColor("blue"),
                        DOM.Color("white")
                    ),
                    DOM.Def(
                        Animatebuttonleft,
                        DOM.Float("left")
                    ),
                    DOM.Def(
                        Animatebuttonright,
                        DOM.Float("right")
                    ),
                    DOM.Def(
                        NavigateButton,
                        DOM.BorderRadius("0.5rem"),
                        DOM.BackgroundColor("darkgray"),
                        DOM.Color("white"),
                        DOM.Padding("0.5rem"),
                        DOM.MarginTop("0.5rem"),
                        DOM.MarginBottom("0.5rem"),
                        DOM.MarginRight("0.5rem")
                    ),
                    DOM.Def(
                        MarginRightHalfRem,
                        DOM.MarginRight("0.5rem")
                    ),
                    FloatingPage ? DOM.Def
                    (
                        $".{WaiverContainer}, .{SplashBox}",
                        DOM.Position("relative")
                    ) :
                    DOM.Def
                    (
                        $".{WaiverContainer}, .{SplashBox}",
                        DOM.Height("100%"),
                        DOM.Overflow("auto"),
                        DOM.Overflow("overlay"),
                        DOM.Position("relative")
                    ),
                    DOM.Def(
                        AnimationBackground,
                        DOM.Position("absolute"),
                        DOM.ZIndex("-10"),
                        DOM.Overflow("visible")
                    ),
                    DOM.Def(
                        WaiverContainerContent,
                        DOM.Width("100%"),
                        DOM.Padding("1rem")
                    ),
                    DOM.Def(
                        WaiverContainerFooter,
                        DOM.Height(waiver_container_footer_height),
                        DOM.Width("100%"),
                        DOM.Display("flex"),
                        DOM.AlignItems("stretch")
                    ),
                    DOM.Def(
                        WaiverConfirmationPopup,
                        DOM.BackgroundColor("#f0f0f0"),
                        DOM.Width("100%"),
                        DOM.Display("flex"),
                        DOM.Def(
                            "&>div",
                            DOM.Width("25%")
                        ),
                        DOM.Def(
                            "&>:nth-child(1)",
                            DOM.Width("50%"),
                            DOM.Padding("0.5rem")
                        )
                    ),
                    DOM.Def(
                        WaiverContainerContentSticky,
                        DOM.Position("absolute"),
                        DOM.Top("0px"),
                        DOM.Bottom(waiver_container_footer_height),
                        DOM.Overflow("auto"),
                        DOM.Overflow("overlay"),
                        DOM.Width("100%"),
                        DOM.Padding("1rem")
                    ),
                    DOM.Def(
                        WaiverContainerFooterSticky,
                        DOM.Position("absolute"),
                        DOM.Bottom("0px"),
                        DOM.Height(waiver_container_footer_height),
                        DOM.Width("100%"),
                        DOM.Display("flex"),
                        DOM.AlignItems("stretch")
                    ),
                    DOM.Def(
                        WaiverConfirmationPopupSticky,
                        DOM.Position("absolute"),
                        DOM.BackgroundColor("#f0f0f0"),
                        DOM.Bottom("0px"),
                        DOM.Width("100%"),
                        DOM.Display("flex"),
                        DOM.Def(
                            "&>div",
                            DOM.Width("25%")
                        ),
                        DOM.Def(
                            "&>:nth-child(1)",
                            DOM.Width("50%"),
                            DOM.Padding("0.5rem")
                        )
                    ),
                    DOM.Def(
                        WaiverBigInfoText,
                        DOM.FontSize("2rem"),
                        DOM.TextAlign("center"),
                        DOM.MarginTop("10rem")
                    ),
                    DOM.Def(
                        WaiverTitle,
                        DOM.FontSize("2rem"),
                        DOM.TextAlign("center"),
                        DOM.FontWeight("bold"),
                        DOM.PaddingBottom("0.5rem"),
                        DOM.MarginTop("1.5rem")
                    ),
                    DOM.Def(
                        WaiverSectionHead,
                        DOM.FontSize("1.5rem"),
                        DOM.FontWeight("bold"),
                        DOM.PaddingTop("1rem"),
                        DOM.PaddingBottom("0.5rem")
                    ),
                    DOM.Def(
                        WaiverSignDate,
                        DOM.PaddingTop("0.5rem"),
                        DOM.PaddingBottom("0.5rem"),
                        DOM.TextAlign("right")
                    ),
                    DOM.Def(
                        WaiverGender,
                        DOM.PaddingTop("0.5rem"),
                        DOM.PaddingBottom("0.5rem"),
                        DOM.Def(
                            "&>.checkbox",
                            DOM.FontSize("1.3rem"),
                            DOM.Width("30%")
                        ),
                        DOM.Def(
                            $"&.{Missing}",
                            DOM.Color(missing_input_color)
                        )
                    ),
                    DOM.Def(
                        $".{DateInputBaseComponent<DateOnly>.Styles.Container}.{Missing}",
                        DOM.Color(missing_input_color)
                    ),
                    DOM.Def(
                        WaiverYesNoCondition,
                        DOM.PaddingBottom("0.5rem"),
                        DOM.Def(
                            "&>:nth-child(1)",
                            DOM.FontSize("1rem"),
                            DOM.Width("70%"),
                            DOM.Def(
                                $".{Missing}&",
                                DOM.Color(missing_input_color)
                            )
                        ),
                        DOM.Def(
                            "&>.checkbox",
                            DOM.FontSize("1.3rem"),
                            DOM.Width("15%")
                        )
                    ),
                    DOM.Def(
                        $".{WaiverContainer}, .{SplashBox}",
                        DOM.Def(
                            $"&.{AnimateEnter}",
                            DOM.Def(
                                $"&.{AnimateForward}",
                                DOM.Transform("translateX(100%)")
                            ),
                            DOM.Def(
                                $"&.{AnimateBackward}",
                                DOM.Transform("translateX(-100%)")
                            )
                        ),
                        DOM.Def(
                            $"&.{AnimateEnterActive}",
                            DOM.Transition("transform " + animate_duration + " ease")
                        ),
                        DOM.Def(
                            $"&.{AnimateLeaveActive}",
                            DOM.Transition($"opacity {animate_duration} ease-in, transform {animate_duration} ease")
                        ),
                        DOM.Def(
                            $"&.{AnimateLeaveTo}",
                            DOM.Opacity("0"),
                            DOM.Def(
                                $"&.{AnimateForward}",
                                DOM.Transform("translateX(-100%)")
                            ),
                            DOM.Def(
                                $"&.{AnimateBackward}",
                                DOM.Transform("translateX(100%)")
                            )
                        )
                    ),
                    DOM.Def(
                        GridListTile,
                        DOM.MarginTop("0.5rem"),
                        DOM.MarginLeft("0.5rem"),
                        DOM.BackgroundColor("#E0E0E0"),
                        DOM.Padding("0.5rem"),
                        DOM.Width("20rem"),
                        DOM.Def(
                            $"&.{AnimateLeaveActive}",
                            DOM.ZIndex("1000"),
                            DOM.Transition("opacity 0.5s cubic-bezier(0.92, 0.16, 1, -0.02), transform 0.5s ease")
                        ),
                        DOM.Def(
                            $"&.{AnimateLeaveTo}",
                            DOM.ZIndex("1000"),
                            DOM.Opacity("0"),
                            DOM.Transform("scale(0.1)"),
                            DOM.TransformOrigin("top left")
                        ),
                        DOM.Def(
                            $"&.{AnimateMoveActive}",
                            DOM.Transition("transform 0.5s ease")
                        )
                    ),
                    DOM.Def(
                        DateInputBaseComponent<DateOnly>.Styles.Day,
                        TwoDigitInputWidth,
                        TextClipInputChild
                    ),
                    DOM.Def(
                        DateInputBaseComponent<DateOnly>.Styles.Month,
                        TwoDigitInputWidth,
                        TextClipInputChild
                    ),
                    DOM.Def(
                        DateInputBaseComponent<DateOnly>.Styles.Year,
                        FourDigitInputWidth,
                        TextClipInputChild
                    ),
                    DOM.Def(
                        DateInputBaseComponent<DateOnly>.Styles.Container,
                        OverflowLabel(),
                        InputLabelDef("&" + NotDateInputEmptySelector + InputLabelSubSelector),
                        OverflowLabel(NotDateInputEmptySelector),
                        InputLabelDef($"&.{FocusWithin}" + InputLabelSubSelector),
                        OverflowLabel($".{FocusWithin}"),
                        DOM.Def(
                            $"&.{Missing}{InputLabelSubSelector}, &.{Missing} input",
                            DOM.Color(missing_input_color)
                        )
                    ),
                    DOM.Def(
                        DateInputBaseComponent<DateOnly>.Styles.Separator,
                        InputTextDef("&"),
                        DOM.Def(
                            $".{DateInputBaseComponent<DateOnly>.Styles.Empty}:not(.{FocusWithin}) > &",
                            DOM.Visibility("hidden")
                        )
                    ),
                    DOM.Def(
                        ImperialLengthInputComponent.Styles.Feet,
                        OneDigitInputWidth,
                        TextClipInputChild
                    ),
                    DOM.Def(
                        ImperialLengthInputComponent.Styles.Inches,
                        TwoDigitInputWidth,
                        TextClipInputChild
                    ),
                    DOM.Def(
                        ImperialLengthInputComponent.Styles.Container,
                        OverflowLabel(),
                        InputLabelDef("&" + NotImperialLengthInputEmptySelector + InputLabelSubSelector),
                        OverflowLabel(NotImperialLengthInputEmptySelector),
                        InputLabelDef($"&.{FocusWithin}" + InputLabelSubSelector),
                        OverflowLabel($".{FocusWithin}")
                    ),
                    DOM.Def(
                        ImperialLengthInputComponent.Styles.Separator,
                        InputTextDef("&"),
                        DOM.Def(
                            $".{ImperialLengthInputComponent.Styles.Empty}:not(.{FocusWithin}) > &",
                            DOM.Visibility("hidden")
                        )
                    ),
                    DOM.Def(
                        CriteriaAndDateBox,
                        DOM.BackgroundColor(backgroundcolor),
                        DOM.Padding("0.5rem"),
                        DOM.Position("absolute"),
                        DOM.Right("0rem"),
                        DOM.Top("0rem")
                    ),
                    DOM.Def(
                        BackendContainer,
                        DOM.Width("100%"),
                        DOM.Height("100%"),
                        DOM.Display("flex"),
                        DOM.FlexDirection("row")
                    ),
                    DOM.Def(
                        BackendTabArea,
                        DOM.FlexGrow("1"),
                        DOM.Position("relative")
                    ),
                    DOM.Def(
                        BackendPhotoArea,
                        DOM.Width("20rem"),
                        DOM.OverflowY("auto"),
                        DOM.OverflowY("overlay"),
                        DOM.PaddingLeft("0.5rem"),
                        DOM.PaddingRight("0.5rem"),
                        DOM.Position("relative"),
                        FlexCol
                    ),
                    DOM.Def(
                        BackendPhoto,
                        DOM.Width("100%"),
                        DOM.MarginBottom("0.5rem")
                    ),
                    DOM.Def(
                        ActivePhoto,
                        DOM.Position("fixed"),
                        DOM.Left("0"),
                        DOM.Top("0"),
                        DOM.Bottom("0"),
                        DOM.Right("0"),
                        DOM.BackgroundColor("rgba(0,0,0,0.5)"),
                        DOM.Padding("2rem")
                    ),
                    DOM.Def(
                        BackendDetailArea,
                        DOM.OverflowY("auto"),
                        DOM.OverflowY("overlay"),
                        DOM.Width("32rem"),
                        DOM.FlexShrink("0"),
                        DOM.Position("relative")
                    ),
                    DOM.Def(
                        LowerLeftAbsolute,
                        DOM.Position("absolute"),
                        DOM.Bottom("0px"),
                        DOM.Left("0px"),
                        DOM.BackgroundColor("gray"),
                        DOM.Padding("0.5rem")
                    ),
                    DOM.Def(
                        Warning,
                        DOM.BackgroundColor(warningbackgroundcolor + " !important")
                    )
                );
            }
        }

        /// <summary>
        /// Built once during type initialization and shared by every rule that includes them.
        /// FlexCol is used by BackendPhotoArea.
        /// </summary>
        private static readonly Rule FlexRow = DOM.Def(DOM.Display("flex"), DOM.FlexDirection("row"));
        private static readonly Rule FlexCol = DOM.Def(DOM.Display("flex"), DOM.FlexDirection("column"));

        /// <summary>
        /// Initialize values for Animations derived from Base Styles
        /// </summary>

        private static Declaration DefaultTransition
        {
            get
            {
                // All properties animate over 0.2s ease. The enter, move and leave active phases
                // of AnimatedCard and Animatednode use it.
                return DOM.Transition("all 0.2s ease");
            }
        }

        /// <summary>
        /// A 2rem round blue dot that fades in at enter and out at leave, through the same phase
        /// classes and DefaultTransition as AnimatedCard.
        /// </summary>
        private Rule[] AnimationTestRules {
            get {
                return DOM.RuleSet(
                    DOM.Def(
                        Animatednode,
                        DOM.BackgroundColor("blue"),
                        DOM.Color("white"),
                        DOM.BorderRadius("50%"),
                        DOM.Width("2rem"),
                        DOM.Height("2rem"),
                        DOM.Def(
                            $"&.{AnimateEnter}",
                            DOM.Opacity("0")
                        ),
                        DOM.Def(
                            $"&.{AnimateEnterActive}",
                            DefaultTransition
                        ),
                        DOM.Def(
                            $"&.{AnimateMoveActive}",
                            DefaultTransition
                        ),
                        DOM.Def(
                            $"&.{AnimateLeaveActive}",
                            DefaultTransition
                        ),
                        DOM.Def(
                            $"&.{AnimateLeaveTo}",
                            DOM.Opacity("0")
                        )
                    )
                );
            }
        }
        #endregion

        /// <summary>
        /// The PDF preview fills its container. The close control is absolute at the bottom-left
        /// corner, with white text on green and 0.5rem padding.
        /// </summary>
        private Rule[] PDFPreviewRules {
            get {
                return DOM.RuleSet(
                    DOM.Def(
                        PDFPreview,
                        DOM.Width("100%"),
                        DOM.Height("100%")
                    ),
                    DOM.Def(
                        ClosePDFPreview,
                        DOM.Position("absolute"),
                        DOM.Bottom("0"),
                        DOM.Left("0"),
                        DOM.BackgroundColor("green"),
                        DOM.Color("white"),
                        DOM.Padding("0.5rem")
                    )
                );
            }
        }

        /// <summary>
        /// Passes the whole configured instance to DOM.GetRulesOfType. Call it only after
        /// construction, because the rule getters read the theme fields, the mode flags and Icons.
        /// </summary>
        public Rule[] GetRules() => DOM.GetRulesOfType(this);


        #region Styles

        #region Button

        

        /// <summary>
        /// Class-name handles for the button and card rules in Rules32 and Rules16. Like the other
        /// Style fields, this class never assigns them.
        /// </summary>
        public static Style ButtonPanel;
        public static Style ButtonIcon;
        public static Style ShopButton;
        public static Style Sheet;
        public static Style Card;
        public static Style CardHeader;
        public static Style CardBody;
        public static Style AnimatedCard;

        #endregion

        #region Container

        

        /// <summary>
        /// Handles for the fixed-frame layout in Rules34. Header and footer both include
        /// Headerfooter for positioning, width, z-index and colors.
        /// </summary>
        public static Style Headerfooter;
        public static Style Main_header;
        public static Style Main_header_action;
        public static Style Main_header_logocorner;
        public static Style Main_footer;
        public static Style Main_outercontainer;
        public static Style Main_innercontainer;
        public static Style Main_sideleft;
        public static Style Main_sideleft_visible;
        public static Style Main_sideleft_container;
        /// <summary>
        /// MenuLevel2 is combined with Main_sideleft_container to shift the menu one column left.
        /// </summary>
        public static Style MenuLevel1;
        public static Style MenuLevel2;
        public static Style Main_sideleft_column;
        public static Style Main_sideright;
        public static Style Main_workarea;
        public static Style Main_workarea_withleftmenu;
        public static Style Main_workarea_withrightmenu;
        public static Style Main_workarea_content;
        public static Style Main_logo;
        public static Style Logosymbol;
        public static Style Main_logo_withmenu;
        public static Style Login;
        public static Style LoginContainer;
        public static Style Logotext;
        public static Style Logotext1;
        public static Style Logotext2;
        #endregion

        /// <summary>
        /// Strings so they can be dropped into Top, Bottom, Width and Left. The hidden menu offset
        /// is built as "-" + main_sideleftwidth, for example "-20rem".
        /// </summary>
        public string main_headerheight;
        public string main_footerheight;
        public string main_sideleftwidth;
        public string main_siderightwidth;
        public Rgba main_headerfooterbackground;
        /// <summary>
        /// A Unit rather than a string, so Main_logo can add 0.5rem to it arithmetically.
        /// </summary>
        public Unit logosymbolsize;

        /////////////////////////////////////////////////
        // Theme Variables
        /////////////////////////////////////////////////
        public string titlefontfamily;
        /// <summary>
        /// Theme variables read by the rule getters at call time. Changing one after construction
        /// changes the rules produced by later reads.
        /// </summary>
        public string titlefontweight;
        public string textfontfamily;
        public string monofontfamily;
        public string labelfontfamily;
        public string labelfontweight;
        public string labelfontweightbold;
        public string labelinputemptyfontstyle;
        public string labelinputfontweight;
        public string labelinputfocusfontweight;
        public string iconsfontfamily;
        /// <summary>
        /// Reassigned by Init_Waiver. Values derived before that, such as pricecolor and
        /// amountcolor in InitDefaultSettings, keep the earlier color unless they are reassigned
        /// too.
        /// </summary>
        public Rgba brandcolor1;
        public Rgba brandcolor2;
        public Rgba pricecolor;
        public Rgba specialpricecolor;
        public Rgba amountcolor;
        public Rgba openamountcolor;
        public Rgba backgroundcolor;
        public Rgba backgroundinvers;
        public Rgba headerfooterbackground;
        public Rgba selectbackgroundcolor;
        /// <summary>
        /// Used for input, Popup and body text. Light and the Inactive tile text use it at 50%
        /// opacity.
        /// </summary>
        public Rgba inputtextcolor;
        public Rgba paneltextcolor;
        public Rgba activebackgroundcolor;
        public Rgba panelbackground;
        public Rgba tilebackgroundcolor;
        /// <summary>
        /// Given a value only in Init_Waiver, and used by the TilePanel and Listpanel borders.
        /// </summary>
        public Rgba tilebackgroundborder;
        public Rgba tilebackgroundnormal;
        public Rgba listbackgroundnormal;
        public Rgba listbackgroundhover;
        public Rgba menubackgroundnormal;
        public Rgba menubackgroundactive;
        public Rgba menubackgroundhover;
        public Rgba tilebackgroundhover;
        public Rgba actionpanelbackgroundhover;
        public Rgba menutextcolor;
        public Rgba specialpriceinfocolor;
        public Rgba specialpriceinfobackgroundcolor;
        public Rgba cardheaderbackgroundcolor;
        public Rgba cardheadertextcolor;
        public Rgba cardbodybackgroundcolor;
        public Rgba warningbackgroundcolor;
        public Rgba labelcolor;
        public Rgba tabcolor;
        public Rgba weekdaycolor;
        public Rgba weekendorholidaycolor;
        public Rgba weekdaycolor_hover;
        public Rgba weekendorholidaycolor_hover;
        public string max_grid_count;
        public string grid_margin;
        /// <summary>
        /// Units so that the label size and padding can be derived by division and multiplication
        /// in InitDefaultSettings and InputLabelDef.
        /// </summary>
        public Unit inputfontsize;
        public Unit inputlabelfontsize;
        public Unit inputpadding;
        /// <summary>
        /// Strings holding Unit results; they are interpolated into padding and Top and Width
        /// values.
        /// </summary>
        public string inputlabelheight;
        public string inputlabelpaddingtop;
        public Rgba dropbordercolor;
        public Rgba dropshadowcolor;
        public Rgba shop_mainbackgroundcolor;
        public string currency_symbol;
        public string currency_position;

        /////////////////////////////////////////////////
        // DotNetTemplate global style rules
        /////////////////////////////////////////////////
        public string button_hover_color;

        #region Waiver Theme definitions

        public static Style Inactive;
        public static Style TileText;
        public static Style TiletextItalic;
        public static Style Italic;
        public static Style TileTextBold;
        public static Style Bold;
        public static Style TileTextSmall;
        /// <summary>
        /// Width helpers from 1rem to 80rem, one class per rem step, defined in Rules10.
        /// </summary>
        public static Style W1c;
        public static Style W2c;
        public static Style W3c;
        public static Style W4c;
        public static Style W5c;
        public static Style W6c;
        public static Style W7c;
        public static Style W8c;
        public static Style W9c;
        public static Style W10c;
        public static Style W11c;
        public static Style W12c;
        public static Style W13c;
        public static Style W14c;
        public static Style W15c;
        public static Style W16c;
        public static Style W17c;
        public static Style W18c;
        public static Style W19c;
        public static Style W20c;
        public static Style W21c;
        public static Style W22c;
        public static Style W23c;
        public static Style W24c;
        public static Style W25c;
        public static Style W26c;
        public static Style W27c;
        public static Style W28c;
        public static Style W29c;
        public static Style W30c;
        public static Style W31c;
        public static Style W32c;
        public static Style W33c;
        public static Style W34c;
        public static Style W35c;
        public static Style W36c;
        public static Style W37c;
        public static Style W38c;
        public static Style W39c;
        public static Style W40c;
        public static Style W41c;
        public static Style W42c;
        public static Style W43c;
        public static Style W44c;
        public static Style W45c;
        public static Style W46c;
        public static Style W47c;
        public static Style W48c;
        public static Style W49c;
        public static Style W50c;
        public static Style W51c;
        public static Style W52c;
        public static Style W53c;
        public static Style W54c;
        public static Style W55c;
        public static Style W56c;
        public static Style W57c;
        public static Style W58c;
        public static Style W59c;
        public static Style W60c;
        public static Style W61c;
        public static Style W62c;
        public static Style W63c;
        public static Style W64c;
        public static Style W65c;
        public static Style W66c;
        public static Style W67c;
        public static Style W68c;
        public static Style W69c;
        public static Style W70c;
        public static Style W71c;
        public static Style W72c;
        public static Style W73c;
        public static Style W74c;
        public static Style W75c;
        public static Style W76c;
        public static Style W77c;
        public static Style W78c;
        public static Style W79c;
        public static Style W80c;
        /// <summary>
        /// Height helpers from 1rem to 10rem.
        /// </summary>
        public static Style H1c;
        public static Style H2c;
        public static Style H3c;
        public static Style H4c;
        public static Style H5c;
        public static Style H6c;
        public static Style H7c;
        public static Style H8c;
        public static Style H9c;
        public static Style H10c;

        public static Style TextAlignRight;
        public static Style TextAlignCenter;
        public static Style Nickname;
        public static Style Box;
        public static Style Icon;
        public static Style InlineIcon;
        public static Style TitleFont;
        public static Style MaterialIcons;
        public static Style MarginLeft;
        public static Style Marginright;
        public static Style Margintop;
        public static Style Maxheight10;
        public static Style Maxheight20;
        public static Style LabelText;
        public static Style LabeltextItalic;
        public static Style LabelTextSmall;
        public static Style Light;
        public static Style Blue;
        public static Style Center;
        public static Style Popup;
        public static Style PopupRight;
        public static Style FloatRight;
        /// <summary>
        /// Modifiers used in Rules20 and Rules28. Big enlarges checkboxes, Required colors them
        /// brandcolor2, and Active marks the current entry in menus, tiles, lists and action icons.
        /// </summary>
        public static Style Big;
        public static Style Required;

        public static Style CalendarNoVacancies;
        public static Style NotBookable;

        public static Style CardBorder;
        public static Style MenuPanel;
        public static Style Active;
        public static Style MenuIcon;
        public static Style MenuLabel;
        public static Style MenuText;
        /// <summary>
        /// Transition classes defined in Rules2 and also passed into other rules.
        /// </summary>
        public static Style TransitionLong;
        public static Style TransitionShort;
        public static Style Selected;
        public static Style TilePanel;
        public static Style Listpanel;
        public static Style PortalHeaderIcon;
        public static Style PortalHeaderLabel;
        public static Style ActionIcon;
        public static Style LabelIcon;
        public static Style ActionPanel;
        public static Style ActionLabel;
        public static Style SmallActionIcon;
        public static Style WithIcon;

        public static Style MonoSpaced;

#endregion

#region Waiver

        public static Style InputLabel;
        public static Style H1;
        public static Style Money;
        public static Style ValidationError;
        public static Style ValidationInfo;

        public static Style MissingFieldsText;
        public static Style SplashBox;
        public static Style Logo;
        public static Style WaiverContainer;
        public static Style WaiverContainerBackend;

        public static Style StartOfPage;

        /// <summary>
        /// Signature pad sizes and Missing highlighting come from Rules60. SignaturePadTap sizes
        /// the tap area like the canvas.
        /// </summary>
        public static Style SignaturePad;
        public static Style SignaturePadSmall;
        public static Style SignaturePadTap;

        public static Style SimpleActionButton;
        public static Style ActionButton;
        public static Style FooterActionButton;
        public static Style SimpleFooterActionButton;
        public static Style FullwidthFooterActionButton;

        public static Style SpecialFont;

        public static Style FieldConfirmationLabel;
        public static Style FieldConfirmationText;
        public static Style RegistrationPanel;
        public static Style SelectableTitle;

        public static Style WaiverContainerContent;
        public static Style WaiverContainerFooter;
        public static Style WaiverConfirmationPopup;

        /// <summary>
        /// Sticky variants pin content and footer absolutely inside the container, while the
        /// non-sticky ones flow normally.
        /// </summary>
        public static Style WaiverContainerContentSticky;
        public static Style WaiverContainerFooterSticky;
        public static Style WaiverConfirmationPopupSticky;

        /// <summary>
        /// Direction markers combined with the enter and leave phase classes to pick the slide
        /// direction.
        /// </summary>
        public static Style AnimateForward;
        public static Style AnimateBackward;

        public static Style WaiverTitle;
        public static Style WaiverSectionHead;
        public static Style WaiverYesNoCondition;
        public static Style WaiverGender;

        public static Style WaiverSignDate;

        public static Style GridListTile;

        public static Style WaiverBigInfoText;

        public static Style WhiteBackground;
        public static Style TabMarker;

        public static Style SectionButton;

        public static Style WaiverDocumentsList;
        public static Style LowerLeftAbsolute;
        public static Style WaiverTemplateName;
        
        /// <summary>
        /// Set in Init_Waiver and copied into the label, title and text families.
        /// </summary>
        public string basefont;
        public string menubackgroundborder;

        /// <summary>
        /// Strings set in Init_Waiver and read by Rules60 for footer height, button border width
        /// and slide duration.
        /// </summary>
        public string waiver_container_footer_height;
        public string button_border_width;
        public string animate_duration;

        [Name(null, false)]
        public static Style WinHeight;
        public static Style Selectable;
        public static Style Animatebuttonleft;
        public static Style Animatebuttonright;
        public static Style Animatednode;
        public static Style AnimationBackground;

        /// <summary>
        /// Marker class for unfilled fields. Rules60 and WaiverContainerMissingColorDef pair it
        /// with missing_input_color.
        /// </summary>
        [Name(null, false)]
        public static Style Missing;
        public static Style Value;
        public static Style NavigateButton;
        public static Style MarginRightHalfRem;

        /// <summary>
        /// Backend screen layout. The tab area grows, while the photo column (20rem) and the detail
        /// column (32rem, no shrinking) keep fixed widths. ActivePhoto covers the viewport with a
        /// 50% dark overlay.
        /// </summary>
        public static Style BackendContainer;
        public static Style BackendTabArea;
        public static Style BackendPhotoArea;
        public static Style BackendPhoto;
        public static Style ActivePhoto;
        public static Style BackendDetailArea;
        public static Style TodaySelectorWidget;


#endregion

#region DateInput

        /// <summary>
        /// CriteriaAndDateBox is pinned to the top-right corner on backgroundcolor. Warning appends
        /// " !important" to warningbackgroundcolor so it overrides other backgrounds.
        /// </summary>
        public static Style CriteriaAndDateBox;
        public static Style Warning;

#endregion

#region ImperialLength

        /// <summary>
        /// Wrappers whose direct input is capped at 4em in InputFields.
        /// </summary>
        public static Style Cm;
        public static Style Kg;
        public static Style Lbs;
        /// <summary>
        /// Flex row whose direct div children each take half the width.
        /// </summary>
        [Name(null, false)]
        public static Style DoubleMetric;
        #endregion

        /// <summary>
        /// Handles for the PDF preview area and its close control, defined in PDFPreviewRules.
        /// </summary>
        public static Style PDFPreview;
        public static Style ClosePDFPreview;
        #endregion
    }
}
