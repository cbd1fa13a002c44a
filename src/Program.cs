using ACL.UI.Manager;
using Waiver.BC;
using Waiver.UI;

namespace Waiver;

/// <summary>
/// The program's start: settings, bus and store, the handlers and the host loop.
/// </summary>
public static class Program
{
	public static void Main( string[] args )
	{
		Init( args );
		Application.Run( Application.SessionFactory );
	}

	public static void Init( string[] args )
	{
		Application.Init( args );
		TemplateRepository.DefaultTemplateName = Application.ArgumentOrSetting( "defaulttemplate" );
		Application.Bus = InfrastructureFactory.InitBusAndStore( Application.ArgumentOrSetting( "store" ) ).Bus;
		Application.RegisterHandler( TemplateRepository.TemplatePrefix, TemplateRepository.HandleContent );
		Application.RegisterHandler( "/" + DocumentPhoto.CommandName, DocumentPhoto.Deliver );
		Application.RegisterHandler( "/api", Api.Server.Handler );
		Application.SessionFactory = info => new Session( info );
	}
}
