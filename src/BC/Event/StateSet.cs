/*
 * Event recording a waiver's new status; the projection stamps it with the event timestamp.
 */
using ACL.ES;
using ACL.MQ;
using Waiver.Model;

namespace Waiver.BC.Event;

public record StateSet( AggregateID<Waiver> ID, WaiverStatus Status ) : AggregateEvent<Waiver>( ID );
