/*
 * Command that starts a waiver aggregate with its first form info.
 */
using ACL.ES;

namespace Waiver.BC.Command;

public record SubmitWaiver( AggregateID<Waiver> ID, WaiverInfo Info ) : AggregateCommand<Waiver>( ID );
