// Stand-in for the GarreMex.Waiver.Api contract: the JSON shapes that src/Api/Server.cs maps waivers to.
// Property names are written in camelCase, enums as their names ("status":"Signed").
using ACL.Units;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using Newtonsoft.Json.Serialization;

namespace GarreMex.Waiver.Api;

[JsonConverter( typeof( StringEnumConverter ) )]
public enum WaiverType
{
	Unknown = 0,
	Tandem,
	Experienced,
	Training,
	FunJump,
	StaffJump,
}

[JsonConverter( typeof( StringEnumConverter ) )]
public enum Gender
{
	Unknown = 0,
	Male,
	Female,
	Other,
}

[JsonConverter( typeof( StringEnumConverter ) )]
public enum WaiverStatus
{
	New,
	Printed,
	Deleted,
	Signed,
}

/// <summary>The answer of the API: {"data":[…]}.</summary>
[JsonObject( NamingStrategyType = typeof( CamelCaseNamingStrategy ) )]
public sealed record Message<T>( T Data );

[JsonObject( NamingStrategyType = typeof( CamelCaseNamingStrategy ) )]
public sealed record BankAccount( string Holder, string IBAN, string BIC );

/// <summary>One waiver. Weight and Height are null when not given; dates never set are the default value.</summary>
[JsonObject( NamingStrategyType = typeof( CamelCaseNamingStrategy ) )]
public sealed record WaiverEntry<T>(
	T Id,
	WaiverType Type,
	DateTimeOffset Created,
	WaiverStatus Status,
	DateTimeOffset Printed,
	DateTimeOffset Signed,
	DateTimeOffset Deleted,
	DateOnly ReservationDate,
	string FirstName,
	string LastName,
	Weight Weight,
	Height Height,
	Gender Gender,
	DateOnly DateOfBirth,
	string StreetAddress,
	string City,
	string State,
	string ZipCode,
	string Country,
	string HomePhone,
	string WorkPhone,
	string EMail,
	string EmergencyContact,
	string EmergencyPhone,
	bool Paid,
	bool VideoBooked,
	bool PhotoBooked,
	bool Insured,
	bool NewsletterConsent,
	string ReferralSource,
	BankAccount BankAccount );
