/*
 * Command asking a waiver aggregate to replace its form info with Info.
 */
using ACL.ES;

namespace Waiver.BC.Command;

public record EditWaiver( AggregateID<Waiver> ID, WaiverInfo Info ) : AggregateCommand<Waiver>( ID );
