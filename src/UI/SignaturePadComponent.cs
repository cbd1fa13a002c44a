/*
 * Renders a browser canvas that captures a handwritten signature through an embedded JavaScript
 * pad library, and turns the captured strokes into a stored string and into SVG markup. The static
 * constructor loads the library script once. Each render registers it, runs a one-time init script
 * seeded from the getter's value, and receives the pad's JSON back through OnData, which passes a
 * gzip-compressed Base64 form (or null when empty) to the setter. Signature, PointGroup and Point
 * mirror that JSON. Painter replays stored points through Bezier to rebuild smoothed,
 * velocity-weighted curves and writes them as SVG text using Element.
 */
using System.Globalization;
using System.IO.Compression;
using System.Text;
using ACL.UI.React;
using Newtonsoft.Json;
using static ACL.UI.React.DOM;

namespace Waiver.UI;

public class SignaturePadComponent
{
    /// <summary>
    /// Makes GetJS emit its script only once per component state; Clear resets it so the next
    /// render builds the pad again from the now-empty value.
    /// </summary>
    private bool      Initialized;
    /// <summary>
    /// Getter and Setter are overwritten on every render by SignaturePad, so they hold the latest
    /// caller's callbacks.
    /// </summary>
    private Func<string>?  Getter;
    private Action<string>? Setter;

    private static readonly JSFunc JSCode;
    static SignaturePadComponent()
    {
        // Throws during type initialization if the resource is absent or empty, so the first use
        // of the component fails instead of rendering a canvas with no pad script.
        var lib = ACL.Sys.IO.GetResourceString( System.Reflection.Assembly.GetExecutingAssembly(), "signature_pad.js" );
        if ( string.IsNullOrEmpty( lib ) )
            throw new Exception( "missing embedded resource signature_pad.js" );
        JSCode = new JSFunc( lib );
    }

    /// <summary>
    /// A JSON object with no width, height or pointgroups; the script then falls back to the
    /// canvas's own size and an empty point list.
    /// </summary>
    private const string EmptySignature = "{}";
    /// <summary>
    /// Returns null on every call after the first, so the framework runs the init script once until
    /// Clear.
    /// </summary>
    private string? GetJS()
    {
        if ( Initialized ) return null;
        Initialized = true;

        var signature = Getter.Invoke();
        // Stored values are either raw JSON starting with "{" or the compressed Base64 written by
        // OnData; the leading brace decides which, the same test as Signature.FromString.
        if ( string.IsNullOrWhiteSpace( signature ) ) signature = EmptySignature;
        else if ( !signature.StartsWith( "{" ) ) signature = Signature.DecompressBase64( signature );

        // Turns the JSON into a single-quoted JavaScript string literal with HTML-sensitive
        // characters escaped, so it can sit inside the script text and be read back with
        // JSON.parse.
        var signatureLiteral = JsonConvert.ToString( signature, '\'', StringEscapeHandling.EscapeHtml );

        // The id only appears inside commented-out console logging in the script.
        var id = GetHashCode().ToString();

        // The script sends width, height and point groups back at each stroke end, switches the
        // pad off when the element reference is lost, and sizes the canvas by devicePixelRatio: a
        // 300x150 pad at ratio 2 gets a 600x300 backing canvas with a 2x scaled context. It
        // resizes to the saved size before fromData, because resizeCanvas clears the pad.
        return @$"
function(container) {{
    var canvas = container;

    function sendData() {{
        // console.log( 'send signature' );
        var signature = {{
            width: pad.width,
            height: pad.height,
            pointgroups: pad.toData()
        }};
        SendCustomDataForElement( container, signature, true );
    }}

    var options = {{ onEnd: sendData }};
    var pad = new SignaturePad(canvas, options);
    pad.addEventListener('endStroke', sendData);
    container.ThePad = pad;
    container.OnReferenceLost = function() {{
        // console.log( 'switch pad off onleave for id {id}' );
        pad.off();
    }};
    // console.log( 'signature pad created for {id}' );

    function resizeCanvas(width, height) {{
      var ratio = Math.max(window.devicePixelRatio || 1, 1);
      pad.width = width || canvas.offsetWidth;
      pad.height = height || canvas.offsetHeight;
      canvas.width = pad.width * ratio;
      canvas.height = pad.height * ratio;
      canvas.getContext('2d').scale(ratio, ratio);
      pad.clear();
      // console.log( 'signature {id} ratio ' + ratio + ' on ' + canvas.width + 'x'+ canvas.height + ' with sig ' + pad.width + 'x' + pad.height );
    }}

    var signature = JSON.parse({signatureLiteral});
    resizeCanvas(signature.width, signature.height);
    pad.fromData(signature.pointgroups||[]);
}}
";
    }

    /// <summary>
    /// The same key identifies the component and its outer div; withClear adds a button wired to
    /// Clear.
    /// </summary>
    public static VNode SignaturePad( object key, Style style, Func<string> getter, Action<string> setter,
        bool withClear, bool createInitials ) =>
        new ComponentNode<SignaturePadComponent>( state =>
        {
            state.Getter = getter;
            state.Setter = setter;
            return Div( style,
                state.RenderCanvas(),
                withClear ? Text( T.Clear, DefaultStyles.Button, state.Clear ) : null
            ).WithKey( key );
        }, key );

    /// <summary>
    /// GetJS is passed as a function, so it is called at run time and yields null after the first
    /// run.
    /// </summary>
    private VNode RenderCanvas() =>
        new VNode( VNodeType.Custom ) { CustomTag = "canvas" }
            .WithRegisterJS( JSCode )
            .WithRunJS( GetJS )
            .WithOnData( OnData );

    private void Clear()
    {
        // Storing null and rearming Initialized makes the next render recreate the pad from
        // EmptySignature.
        Setter.Invoke( null );
        Initialized = false;
    }

    private void OnData( string signatureJson )
    {
        // Parsing is only used to test emptiness; the setter receives the compressed form of the
        // original string, not a re-serialized object.
        var signature = Signature.FromString( signatureJson );
        Setter.Invoke( signature.IsEmpty ? null : Signature.CompressBase64( signatureJson ) );
    }

    public record Signature
    {
        [JsonProperty( "width" )]       public int          Width;
        [JsonProperty( "height" )]      public int          Height;
        [JsonProperty( "pointgroups" )] public PointGroup[] PointGroups;

        /// <summary>
        /// True only when the array exists with zero length; a null PointGroups gives false.
        /// </summary>
        public bool IsEmpty => PointGroups?.Length == 0;

        public static Signature FromString( string signatureJsonOrCompressed ) =>
            JsonConvert.DeserializeObject<Signature>(
                signatureJsonOrCompressed.StartsWith( "{" )
                ? signatureJsonOrCompressed
                : DecompressBase64( signatureJsonOrCompressed ) );

        /// <summary>
        /// The GZipStream is disposed before ToArray so its trailing gzip data is flushed into the
        /// result.
        /// </summary>
        private static byte[] Compress( Stream stream )
        {
            using var result = new MemoryStream();
            using ( var gzip = new GZipStream( result, CompressionMode.Compress ) )
                stream.CopyTo( gzip );
            return result.ToArray();
        }

        /// <summary>
        /// Returns the stream rewound to position 0; the caller owns and disposes it.
        /// </summary>
        private static MemoryStream Decompress( Stream compressed )
        {
            var result = new MemoryStream();
            using ( var gzip = new GZipStream( compressed, CompressionMode.Decompress ) )
                gzip.CopyTo( result );
            result.Position = 0;
            return result;
        }

        /// <summary>
        /// UTF-8 bytes, then gzip, then Base64; DecompressBase64 reverses each step in the opposite
        /// order.
        /// </summary>
        public static string CompressBase64( string text )
        {
            using ( var source = new MemoryStream( Encoding.UTF8.GetBytes( text ) ) )
            {
                return Convert.ToBase64String( Compress( source ) );
            }
        }

        public static string DecompressBase64( string base64Bytes )
        {
            using ( var compressed = new MemoryStream( Convert.FromBase64String( base64Bytes ) ) )
            using ( var result = Decompress( compressed ) )
            {
                return Encoding.UTF8.GetString( result.ToArray() );
            }
        }

        /// <summary>
        /// Streams the decompressed JSON straight into the deserializer instead of building an
        /// intermediate string.
        /// </summary>
        public static Signature FromCompressedBase64( string base64bytes )
        {
            var bytes      = Convert.FromBase64String( base64bytes );
            var serializer = new JsonSerializer();
            using ( var compressed = new MemoryStream( bytes ) )
            using ( var jsonStream = Decompress( compressed ) )
            using ( var stream = new StreamReader( jsonStream ) )
            using ( var reader = new JsonTextReader( stream ) )
                return serializer.Deserialize<Signature>( reader );
        }
    }

    public record PointGroup
    {
        [JsonProperty( "color" )]  public string  Color;
        /// <summary>
        /// Write-only alias, so JSON naming the color "penColor" still fills Color; if both keys
        /// appear, the one read last wins.
        /// </summary>
        [JsonProperty( "penColor" )] private string PenColor { set => Color = value; }
        [JsonProperty( "points" )] public Point[] Points;
    }

    public record Point
    {
        [JsonProperty( "time" )] public long   Time;
        [JsonProperty( "x" )]    public double X;
        [JsonProperty( "y" )]    public double Y;

        public double DistanceTo( Point start ) => Math.Sqrt( Math.Pow( X - start.X, 2 ) + Math.Pow( Y - start.Y, 2 ) );

        /// <summary>
        /// Distance per time unit, e.g. points 5 apart and 10 units later give 0.5; equal
        /// timestamps give 0 instead of dividing by zero.
        /// </summary>
        public double VelocityFrom( Point start ) => Time == start.Time ? 0 : DistanceTo( start ) / ( Time - start.Time );
    }

    private class Bezier
    {
        public Point  StartPoint;
        public Point  Control1;
        public Point  Control2;
        public Point  EndPoint;
        public double StartWidth;
        public double EndWidth;

        /// <summary>
        /// Control2 comes before Control1 in the parameter list, matching the order FromPoints
        /// passes them.
        /// </summary>
        public Bezier( Point startPoint, Point control2, Point control1, Point endPoint, double startWidth,
            double endWidth )
        {
            StartPoint = startPoint;
            Control2   = control2;
            Control1   = control1;
            EndPoint   = endPoint;
            StartWidth = startWidth;
            EndWidth   = endWidth;
        }

        /// <summary>
        /// Needs four consecutive points; the curve runs from points[1] to points[2], its first
        /// control taken from the triple ending at points[2] and its second from the triple
        /// starting at points[1].
        /// </summary>
        public static Bezier FromPoints( List<Point> points, Widths widths )
        {
            var c2 = CalculateControlPoints( points[ 0 ], points[ 1 ], points[ 2 ] ).c2;
            var c1 = CalculateControlPoints( points[ 1 ], points[ 2 ], points[ 3 ] ).c1;
            return new Bezier( points[ 1 ], c2, c1, points[ 2 ], widths.start, widths.end );
        }

        private struct ControlPoints
        {
            public Point c1, c2;
        }

        /// <summary>
        /// Takes the midpoints m1 and m2 of the two segments, finds cm dividing m1-m2 by the
        /// segment lengths, then shifts both midpoints so cm lands on s2. For s1=(0,0), s2=(2,0),
        /// s3=(2,1): l1=2, l2=1, k=1/3, cm=(1.667,0.333), shift (0.333,-0.333), c1=(1.333,-0.333),
        /// c2=(2.333,0.167). Three identical points make l1+l2 zero and k NaN, which ToSVG checks
        /// for.
        /// </summary>
        private static ControlPoints CalculateControlPoints( Point s1, Point s2, Point s3 )
        {
            var    dx1  = s1.X - s2.X;
            var    dy1  = s1.Y - s2.Y;
            var    dx2  = s2.X - s3.X;
            var    dy2  = s2.Y - s3.Y;
            Point? m1   = new Point { X = ( s1.X + s2.X ) / 2.0, Y = ( s1.Y + s2.Y ) / 2.0 };
            Point? m2   = new Point { X = ( s2.X + s3.X ) / 2.0, Y = ( s2.Y + s3.Y ) / 2.0 };
            var    l1   = Math.Sqrt( dx1       * dx1   + dy1 * dy1 );
            var    l2   = Math.Sqrt( dx2       * dx2   + dy2 * dy2 );
            var    dxm  = m1.X - m2.X;
            var    dym  = m1.Y - m2.Y;
            var    k    = l2 / ( l1 + l2 );
            Point? cm   = new Point { X = m2.X + dxm * k, Y = m2.Y + dym * k };
            var    tx   = s2.X - cm.X;
            var    ty   = s2.Y - cm.Y;
            return new ControlPoints
            {
                c1 = new Point { X = m1.X + tx, Y = m1.Y + ty },
                c2 = new Point { X = m2.X + tx, Y = m2.Y + ty },
            };
        }

        /// <summary>
        /// Approximates arc length by summing the chords between 11 samples at t = 0, 0.1, through
        /// 1.
        /// </summary>
        public double Length()
        {
            var steps  = 10;
            var length = 0.0;
            var px     = 0.0;
            var py     = 0.0;

            for ( var i = 0; i <= steps; i++ )
            {
                var t  = (double)i / steps;
                var cx = Point( t, StartPoint.X, Control1.X, Control2.X, EndPoint.X );
                var cy = Point( t, StartPoint.Y, Control1.Y, Control2.Y, EndPoint.Y );
                if ( i > 0 )
                {
                    var xdiff = cx - px;
                    var ydiff = cy - py;
                    length += Math.Sqrt( xdiff * xdiff + ydiff * ydiff );
                }

                px = cx;
                py = cy;
            }

            return length;
        }

        /// <summary>
        /// Cubic Bezier in Bernstein form for one axis; t=0 returns start and t=1 returns end.
        /// </summary>
        private static double Point( double t, double start, double c1, double c2, double end ) =>
            start * ( 1.0 - t ) * ( 1.0 - t ) * ( 1.0 - t ) +
            3.0   * c1    * ( 1.0 - t ) * ( 1.0 - t )   * t +
            3.0   * c2    * ( 1.0 - t ) * t             * t +
            end   * t     * t           * t;
    }

    /// <summary>
    /// Minimal XML builder; attribute values are escaped, names and tag names are written as given.
    /// </summary>
    private class Element
    {
        private class Attribute
        {
            public string Name;
            public string Value;

            public override string ToString() => Name + "=\"" + System.Security.SecurityElement.Escape( Value ) + "\"";
        }

        public string           Name;
        private List<Attribute> Attributes;
        private List<Element>   Children;

        /// <summary>
        /// Elements are never self-closed: an element with no children prints its open tag followed
        /// directly by its close tag, and children are joined by newlines.
        /// </summary>
        public override string
            ToString() => $"<{Name} {( Attributes != null ? string.Join( " ", Attributes.Select( a => a.ToString() ) ) : null )}>" +
                          $"{( Children != null ? string.Join( Environment.NewLine, Children.Select( c => c.ToString() ) ) : null )}" + $"</{Name}>";

        internal static Element Create( string name ) => new Element { Name = name };

        internal void SetAttribute( string name, string value )
        {
            ( Attributes ?? ( Attributes = new() ) ).Add(
                new Attribute { Name = name, Value = value } );
        }

        internal void AppendChild( Element path ) =>
            ( Children ?? ( Children = new() ) ).Add( path );
    }

    public class Painter
    {
        /// <summary>
        /// The underscore fields carry state from point to point within one stroke and are reset at
        /// each stroke start.
        /// </summary>
        private string       PenColor;
        private double       VelocityFilterWeight;
        private double       MinWidth;
        private double       MaxWidth;
        private double       DotSize;
        private List<Point>? _LastPoints;
        private double       _LastVelocity;
        private double       _LastWidth;

        public Painter() { SetDefaults(); }

        /// <summary>
        /// Groups with more than one point reset state at their first point and feed every point
        /// through AddPoint, drawing each curve it returns; a single-point group is drawn as a dot.
        /// </summary>
        private void FromData( PointGroup[] pointGroups, Action<string, Bezier> drawCurve, Action<string, Point> drawDot )
        {
            foreach ( var group in pointGroups )
            {
                var color  = group.Color;
                var points = group.Points;
                if ( points.Length > 1 )
                {
                    for ( var j = 0; j < points.Length; j++ )
                    {
                        var basicPoint = points[ j ];
                        var point = new Point
                        {
                            X    = basicPoint.X,
                            Y    = basicPoint.Y,
                            Time = basicPoint.Time,
                        };
                        PenColor = color;
                        if ( j == 0 ) Reset();

                        var curve = AddPoint( point );
                        if ( curve != null ) drawCurve( color, curve );
                    }
                }
                else
                {
                    Reset();
                    drawDot( color, points[ 0 ] );
                }
            }
        }

        /// <summary>
        /// On the third point the first is duplicated so the first curve starts at the stroke's
        /// start: A,B,C becomes A,A,B,C and yields A to B, then the oldest is dropped. After that
        /// each new point D yields the curve between the two points before it.
        /// </summary>
        private Bezier? AddPoint( Point point )
        {
            var points = _LastPoints;
            points.Add( point );
            if ( points.Count > 2 )
            {
                if ( points.Count == 3 ) points.Insert( 0, points[ 0 ] );

                var widths = CalculateCurveWidths( points[ 1 ], points[ 2 ] );
                var curve  = Bezier.FromPoints( points, widths );
                points.RemoveAt( 0 );
                return curve;
            }

            return null;
        }

        /// <summary>
        /// Blends raw and previous velocity 0.7 to 0.3: raw 1.0 after 0 gives 0.7 and width 2.5/1.7
        /// ≈ 1.47. The start width is the previous end width, so consecutive curves join without a
        /// step.
        /// </summary>
        private Widths CalculateCurveWidths( Point startPoint, Point endPoint )
        {
            var velocity = VelocityFilterWeight * endPoint.VelocityFrom( startPoint ) +
                           ( 1 - VelocityFilterWeight ) * _LastVelocity;
            var newWidth = StrokeWidth( velocity );
            var widths = new Widths
            {
                end   = newWidth,
                start = _LastWidth,
            };
            _LastVelocity = velocity;
            _LastWidth    = newWidth;
            return widths;
        }

        /// <summary>
        /// Faster strokes draw thinner: velocity 0 gives 2.5, velocity 4 gives 0.5, and anything
        /// faster stays at the MinWidth floor.
        /// </summary>
        private double StrokeWidth( double velocity )
        {
            double width = MaxWidth / ( velocity + 1 );
            return Math.Max( width, MinWidth );
        }

        private void Reset()
        {
            _LastPoints   = new();
            _LastVelocity = 0;
            // With the defaults a stroke starts at width 1.5.
            _LastWidth    = ( MinWidth + MaxWidth ) / 2;
        }

        private void SetDefaults()
        {
            VelocityFilterWeight = 0.7;
            MinWidth             = 0.5;
            MaxWidth             = 2.5;
            // Used as the circle radius for single-point strokes, 1.5 with these defaults.
            DotSize              = ( MinWidth + MaxWidth ) / 2;
        }

        /// <summary>
        /// The viewBox uses the stored pad size, so point coordinates map one to one; width and
        /// height attributes are written only when passed in.
        /// </summary>
        public string ToSVG( Signature signature, string? width = null, string? height = null )
        {
            var groups = signature.PointGroups;
            var minX   = 0;
            var minY   = 0;
            var maxX   = signature.Width;
            var maxY   = signature.Height;

            var svg = Element.Create( "svg" );
            FromData( groups,
                ( color, curve ) =>
                {
                    // Skips curves whose control points are NaN, which arise when two segment
                    // lengths are both zero.
                    if ( double.IsNaN( curve.Control1.X ) || double.IsNaN( curve.Control1.Y ) ||
                         double.IsNaN( curve.Control2.X ) || double.IsNaN( curve.Control2.Y ) ) return;

                    var path = Element.Create( "path" );
                    path.SetAttribute( "d", $"M {Coord( curve.StartPoint )} C " +
                                            $"{Coord( curve.Control1 )}, " +
                                            $"{Coord( curve.Control2 )}, " +
                                            $"{Coord( curve.EndPoint )}" );
                    // E.g. an end width of 1.5 gives "3.375".
                    path.SetAttribute( "stroke-width", Coord( curve.EndWidth * 2.25 ) );
                    path.SetAttribute( "stroke",       color );
                    path.SetAttribute( "fill",         "none" );
                    path.SetAttribute( "stroke-linecap", "round" );
                    svg.AppendChild( path );
                }, ( color, point ) =>
                {
                    var circle = Element.Create( "circle" );
                    circle.SetAttribute( "r",    Coord( DotSize ) );
                    circle.SetAttribute( "cx",   Coord( point.X ) );
                    circle.SetAttribute( "cy",   Coord( point.Y ) );
                    circle.SetAttribute( "fill", color );
                    svg.AppendChild( circle );
                } );

            svg.SetAttribute( "xmlns",       "http://www.w3.org/2000/svg" );
            svg.SetAttribute( "xmlns:xlink", "http://www.w3.org/1999/xlink" );
            svg.SetAttribute( "viewBox",     $"{minX} {minY} {maxX} {maxY}" );

            if ( width  != null )
                svg.SetAttribute( "width",  width  ?? ( maxX - minX ).ToString() );
            if ( height != null )
                svg.SetAttribute( "height", height ?? ( maxY - minY ).ToString() );

            return svg.ToString();
        }

        /// <summary>
        /// Always three decimals with a dot; the "#" drops a leading zero, so 0.5 becomes ".500"
        /// and 0 becomes ".000".
        /// </summary>
        private static string Coord( double x ) => x.ToString( "#.000", CultureInfo.InvariantCulture );
        private static string Coord( Point point ) => Coord( point.X ) + " " + Coord( point.Y );
    }

    /// <summary>
    /// Start and end stroke widths of one curve.
    /// </summary>
    public struct Widths
    {
        public double start;
        public double end;
    }
}
