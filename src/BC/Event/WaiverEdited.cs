/*
 * Event recording that a waiver's whole info was replaced by Info.
 */
using ACL.ES;
using Waiver;

namespace Waiver.BC.Event;

public record WaiverEdited( AggregateID<Waiver> ID, WaiverInfo Info ) : AggregateEvent<Waiver>( ID );
