/*
 * Event recording a new waiver together with its submitted form info.
 */
using ACL.ES;
using Waiver;

namespace Waiver.BC.Event;

public record WaiverSubmitted( AggregateID<Waiver> ID, WaiverInfo Info ) : AggregateEvent<Waiver>( ID );
