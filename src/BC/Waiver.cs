/*
 * Turns each waiver command into exactly one matching event with the same ID and payload: submit
 * becomes WaiverSubmitted, edit becomes WaiverEdited and a state change becomes StateSet. None of
 * these handlers checks the waiver's current state first.
 */
using System.Collections.Generic;
using ACL.ES;
using ACL.MQ;
using Waiver.BC.Event;
using Waiver.Model;

namespace Waiver.BC;

public class Waiver : AggregateRoot<Waiver>
{
	private IEnumerable<IInfrastructureEvent> On( Command.SubmitWaiver cmd )
	{
		yield return new WaiverSubmitted( cmd.ID, cmd.Info );
	}

	private IEnumerable<IInfrastructureEvent> On( Command.EditWaiver cmd )
	{
		yield return new WaiverEdited( cmd.ID, cmd.Info );
	}

	private IEnumerable<IInfrastructureEvent> On( Command.SetState cmd )
	{
		yield return new StateSet( cmd.ID, cmd.Status );
	}

	public override void Apply( IEvent @event )
	{
	}
}
