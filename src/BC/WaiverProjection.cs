/*
 * Builds an in-memory read model of waivers from three events. A submission creates a WaiverEntry
 * keyed by aggregate ID and files it under its reservation date. An edit re-parses the info and
 * moves the entry to another date bucket when that date changes, and a state event records the
 * status with its timestamp. WaiverEntry turns the loose string info into typed fields, and it
 * changes status only by sending a SetState command.
 */
using System.Collections;
using ACL.ES;
using ACL.Sys;
using ACL.UI;
using Waiver.BC.Event;
using Waiver.Model;
using Waiver.UI;

namespace Waiver.BC;

public class WaiverProjection : Projection<WaiverProjection>, IEnumerable<WaiverProjection.WaiverEntry>
{
	/// <summary>
	/// Maps keys to lists, and any read creates an empty list for an unseen key, so lists are never
	/// null and emptied lists stay in place.
	/// </summary>
	public class DictionaryForList<K, T>
	{
		private Dictionary<K, List<T>> _Dict = new ();
		
		public List<T> this[ K key ]
		{
			get
			{
				if( !_Dict.TryGetValue( key, out var val ) )
				{
					_Dict.Add( key, val = new() );
				}
				return val;
			}
		}
		public void Add( K key, T val ) => this[ key ].Add( val );
		/// <summary>
		/// Removes the first equal item; for an unknown key it only leaves an empty list behind.
		/// </summary>
		public void Remove( K key, T val ) => this[ key ].Remove( val );
	}

	public class WaiverEntry
	{
		public WaiverEntry( AggregateID<Waiver> id, DateTimeOffset timestamp, WaiverInfo waiverInfo )
		{
			WaiverID = id;
			// Created must be set before SetWaiverInfo runs, because the ReservationDate fallback
			// reads Created.Date.
			Created = timestamp.ToTimeZone();
			// LastDocumentChange starts at creation, and the WaiverEdited handler moves it
			// forward.
			LastDocumentChange = Created;
			SetWaiverInfo( waiverInfo );
		}

		public override string ToString() => $"{ FullName } { ReservationDate }";

		public AggregateID<Waiver> WaiverID { get; set; }
		public DateTimeOffset Created;
		public WaiverInfo     Info { get; private set; }

		public string TemplateName;
		public string Language;
		public string Location;

		/// <summary>
		/// Resolved again on every read from Location and TemplateName; a missing template throws,
		/// showing "&lt;null&gt;" when no name was given.
		/// </summary>
		public TemplateFile Template
		{
			get
			{
				var repository = TemplateRepository.GetRepositoryForLocation( Location );
				var template   = repository.GetByNameOrDefault( TemplateName );
				if( template == null )
				{
					throw new Exception( $"cannot find template for { TemplateName ?? "<null>" }@{ Location }" );
				}
				return template;
			}
		}

		public WaiverStatus   Status;

		// documentfield
		static string? SpaceAdded(string? text) => string.IsNullOrEmpty(text) ? null : text + " ";
		/// <summary>
		/// For example "Ann", null and "Lee" give "Ann " + "" + "Lee ", trimmed to "Ann Lee"; with
		/// all three parts absent the result is "".
		/// </summary>
		public string? FullName => ( SpaceAdded( FirstName ) + SpaceAdded( MiddleName ) + SpaceAdded( LastName ) ).TrimEnd();
		public string? FirstName { get; private set; }
		public string? MiddleName { get; private set; }
		public string? LastName { get; private set; }
		public string? EMail { get; private set; }
		public DateOnly ReservationDate { get; private set; }
		public DateOnly DateOfBirth { get; private set; }
		public Measure Weight { get; private set; }
		public Measure Height { get; private set; }
		public string? Gender { get; private set; }
		public string? StreetAddress { get; private set; }
		public string? City { get; private set; }
		public string? State { get; private set; }
		public string? ZipCode { get; private set; }
		public string? Country { get; private set; }
		public string? HomePhonenumber { get; private set; }
		public string? WorkPhonenumber { get; private set; }
		public string? EmergencyPerson { get; private set; }
		public string? EmergencyPhonenumber { get; private set; }
		public string? ReferralSource { get; private set; }
		public string? BankAccountHolder { get; private set; }
		public string? BankAccountIBAN { get; private set; }
		public string? BankAccountBIC { get; private set; }

		/// <summary>
		/// The age is taken on the reservation date, not today.
		/// </summary>
		public int Age => DateTools.CalculateAge( DateOfBirth, ReservationDate );

		/// <summary>
		/// An absent key and a null value both give null; a null name makes the dictionary throw
		/// ArgumentNullException.
		/// </summary>
		private string? GetInfoValue( string? name ) => Info.TryGetValue( name, out var value ) ? value : null;

		/// <summary>
		/// For example ReferralSource "Other" with InputOther "Friend" gives "Friend"; with
		/// InputOther missing it gives null.
		/// </summary>
		private string? GetReferralValue()
		{
			var value = GetInfoValue( "ReferralSource" );
			if( value == "Other" )
			{
				value = GetInfoValue( "InputOther" );
			}
			return value;
		}

		DocumentPhoto[]? _Photos;

		/// <summary>
		/// Replaces Info and overwrites every derived field, so any key missing from the new info
		/// clears its field; an edit must therefore carry the full set. Most keys equal the
		/// property names through nameof.
		/// </summary>
		public void SetWaiverInfo( WaiverInfo info )
		{
			Info = info;
			TemplateName = GetInfoValue( "Template" );
			Location = GetInfoValue( nameof( Location ) );
			Language = GetInfoValue( "Language" );
			FirstName = GetInfoValue( nameof( FirstName ) );
			MiddleName = GetInfoValue( nameof( MiddleName ) );
			LastName = GetInfoValue( nameof( LastName ) );
			// Falls back to the HomeEmail key when EMail is missing or null.
			EMail = GetInfoValue(nameof(EMail)) ?? GetInfoValue( "HomeEmail" );
			ReservationDate = DocumentField.DateFromString( GetInfoValue( nameof( ReservationDate ) ) );
			// A default parsed date falls back to the creation day, so the entry is not filed
			// under DateOnly's default in ByDate.
			if( ReservationDate == default )
			{
				ReservationDate = DateOnly.FromDateTime( Created.Date );
			}
			DateOfBirth = DocumentField.DateFromString( GetInfoValue( nameof( DateOfBirth ) ) );
			Weight = Measure.Deserialize( GetInfoValue( nameof( Weight ) ) );
			Height = Measure.Deserialize( GetInfoValue( nameof( Height ) ) );
			Gender = GetInfoValue( nameof( Gender ) );
			StreetAddress = GetInfoValue( nameof( StreetAddress ) );
			City = GetInfoValue( nameof( City ) );
			State = GetInfoValue( nameof( State ) );
			ZipCode = GetInfoValue( nameof( ZipCode ) );
			Country = GetInfoValue( nameof( Country ) );
			HomePhonenumber = GetInfoValue( nameof( HomePhonenumber ) );
			WorkPhonenumber = GetInfoValue( nameof( WorkPhonenumber ) );
			ReferralSource = GetReferralValue();
			EmergencyPerson = GetInfoValue( nameof( EmergencyPerson ) );
			EmergencyPhonenumber = GetInfoValue( nameof( EmergencyPhonenumber ) );
			BankAccountHolder = GetInfoValue( nameof( BankAccountHolder ) );
			BankAccountIBAN = GetInfoValue( nameof( BankAccountIBAN ) );
			BankAccountBIC = GetInfoValue( nameof( BankAccountBIC ) );
		}

		/// <summary>
		/// Warnings are yielded lazily, and a limit of zero or less switches that check off. For
		/// example, with AgeMin 18 and an age of 16, one age warning ending in "16" is yielded.
		/// </summary>
		public IEnumerable<string> GetWarnings( BC.Settings.WarningSettingsInfo warningSettings )
		{
			var age = Age;
			if( warningSettings.AgeMin > 0 && age < warningSettings.AgeMin )
			{
				yield return $"{ T.Age } { age }";
			}
			// The pound limit takes precedence, so at most one weight warning is yielded; for
			// example WeightMaxLb 250 and 260 lb gives "… 260lb" and the kilogram check is
			// skipped.
			if( warningSettings.WeightMaxLb > 0 && Weight.lb >= warningSettings.WeightMaxLb )
			{
				yield return $"{ T.Weight } { Weight.lb }lb";
			}
			else if( warningSettings.WeightMaxKg > 0 && Weight.kg >= warningSettings.WeightMaxKg )
			{
				yield return $"{ T.Weight } { Weight.kg }kg";
			}
			// Any non-null text is yielded as-is, including an empty string.
			if( GetInfoValue("UPTInfirmitiesText") is { } uptInfos )
			{
				yield return uptInfos;
			}
		}

		public void PretendDeletion() => ChangeStatus( WaiverStatus.Deleted );
		public void MarkAsSigned() => ChangeStatus( WaiverStatus.Signed );
		public void MarkAsPrinted() => ChangeStatus( WaiverStatus.Printed );

		/// <summary>
		/// Only sends a SetState command when the status differs; Status itself changes later, in
		/// SetStatus, when the projection handles StateSet.
		/// </summary>
		void ChangeStatus( WaiverStatus status )
		{
			if( Status != status )
			{
				Manager.Application.Bus.Send( new BC.Command.SetState( WaiverID, status ) );
			}
		}

		/// <summary>
		/// Cached after the first read; AddPhoto clears the cache.
		/// </summary>
		public DocumentPhoto[] Photos => _Photos ??= LoadPhotos().ToArray();

		/// <summary>
		/// This waiver's folder under the photopath setting.
		/// </summary>
		string PhotoDirectory => Path.Combine( Manager.Application.ArgumentOrSetting( "photopath" ) ?? "photos", WaiverID.ID.ToString() );

		/// <summary>
		/// A missing folder yields no photos rather than throwing.
		/// </summary>
		IEnumerable<DocumentPhoto> LoadPhotos() => Directory.Exists( PhotoDirectory ) ? DocumentPhoto.FromDirectory( PhotoDirectory, "photo-*" ) : [];

		/// <summary>
		/// Stores the photo as the next numbered file of the waiver's folder.
		/// </summary>
		public void AddPhoto( byte[] photo )
		{
			Directory.CreateDirectory( PhotoDirectory );
			// The file name comes from the current count; for example, with two photos loaded the
			// new file is photo-3.
			File.WriteAllBytes( Path.Combine( PhotoDirectory, $"photo-{Photos.Length + 1}" ), photo );
			// Clearing the cache makes the next Photos read include the new file.
			_Photos = null;
		}

		public DateTimeOffset LastDocumentChange { get; internal set; }
		public DateTimeOffset Printed { get; private set; }
		public DateTimeOffset Deleted { get; private set; }
		public DateTimeOffset Signed { get; private set; }

		/// <summary>
		/// Only Printed, Deleted and Signed get a timestamp, and earlier stamps are kept when the
		/// status moves on.
		/// </summary>
		public void SetStatus( DateTimeOffset timestamp, WaiverStatus status )
		{
			Status = status;
			switch( status )
			{
			case WaiverStatus.Printed:
				Printed = timestamp;
				break;
			case WaiverStatus.Deleted:
				Deleted = timestamp;
				break;
			case WaiverStatus.Signed:
				Signed = timestamp;
				break;
			}
		}
	}

	readonly Dictionary<AggregateID<Waiver>, WaiverEntry> Dict = new();

	/// <summary>
	/// Returns null for an ID that no WaiverSubmitted has added.
	/// </summary>
	public WaiverEntry this[AggregateID<Waiver> id] => Dict.GetValueOrDefault( id );


	IEnumerator<WaiverEntry> IEnumerable<WaiverEntry>.GetEnumerator() => Dict.Values.GetEnumerator();

	IEnumerator IEnumerable.GetEnumerator() => Dict.Values.GetEnumerator();

	public int Count => Dict.Count;

	/// <summary>
	/// Entries are grouped by ReservationDate; reading an unseen date creates an empty bucket.
	/// </summary>
	public DictionaryForList<DateOnly, WaiverEntry> ByDate = new();

	private void On( WaiverSubmitted @event )
	{
		var entry = new WaiverEntry( @event.ID, @event.Timestamp, @event.Info );
		// A second submission with the same ID throws here, because Dictionary.Add rejects
		// duplicates.
		Dict.Add( @event.ID, entry );
		ByDate.Add( entry.ReservationDate, entry );
	}

	private void On( WaiverEdited @event )
	{
		// Throws KeyNotFoundException if the waiver was never submitted.
		var entry = Dict[ @event.ID ];
		// The old date must be captured before SetWaiverInfo overwrites ReservationDate, otherwise
		// the entry could not be taken out of its old bucket.
		var oldDate = entry.ReservationDate;
		entry.LastDocumentChange = @event.Timestamp.ToTimeZone();
		entry.SetWaiverInfo( @event.Info );
		var newDate = entry.ReservationDate;
		if( oldDate != newDate )
		{
			ByDate.Remove( oldDate, entry );
			ByDate.Add( newDate, entry );
		}
	}

	/// <summary>
	/// Throws KeyNotFoundException for a waiver that was never submitted.
	/// </summary>
	private void On( StateSet @event ) => Dict[ @event.ID ].SetStatus( @event.Timestamp, @event.Status );
}
