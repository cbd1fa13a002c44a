/*
 * Command asking a waiver aggregate to move to the given Status.
 */
using ACL.ES;
using Waiver.Model;

namespace Waiver.BC.Command;

public record SetState( AggregateID<Waiver> ID, WaiverStatus Status ) : AggregateCommand<Waiver>( ID );
