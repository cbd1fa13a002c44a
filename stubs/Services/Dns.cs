// Stand-in for the Heijden.DNS resolver library: the look-up hands on to DnsClient's LookupClient
// (the system's name servers); a failed look-up gives a response without records.
using DnsClient;
using DnsClient.Protocol;

namespace Heijden.DNS;

/// <summary>Record types by their DNS numbers.</summary>
public enum QType : ushort { A = 1, NS = 2, CNAME = 5, MX = 15, TXT = 16, AAAA = 28 }

public record RecordMX( ushort Preference, string Exchange );

public class Response
{
	public RecordMX[] RecordsMX { get; init; } = Array.Empty<RecordMX>();
	public string Error { get; init; }
}

public class Resolver
{
	public TimeSpan Timeout { get; set; } = TimeSpan.FromSeconds( 3 );

	public Response Query( string name, QType type )
	{
		try
		{
			var client = new LookupClient( new LookupClientOptions { Timeout = Timeout, Retries = 1, UseCache = true } );
			var result = client.Query( name, (QueryType)(ushort)type );
			if ( result.HasError ) return new Response { Error = result.ErrorMessage };
			return new Response
			{
				RecordsMX = result.Answers.MxRecords().OrderBy( r => r.Preference )
					.Select( r => new RecordMX( r.Preference, r.Exchange.Value.TrimEnd( '.' ) ) ).ToArray()
			};
		}
		catch ( Exception e ) when ( e is DnsResponseException or System.Net.Sockets.SocketException or ArgumentException or InvalidOperationException )
		{
			return new Response { Error = e.Message };
		}
	}
}
