using ACL.UI.Manager;
using Waiver.BC;
using Waiver.UI;

// The program's start: settings, bus and store, the handlers and the host loop.
Application.Init( args );
TemplateRepository.DefaultTemplateName = Application.ArgumentOrSetting( "defaulttemplate" );
Application.Bus = InfrastructureFactory.InitBusAndStore( Application.ArgumentOrSetting( "store" ) ).Bus;
Application.RegisterHandler( TemplateRepository.TemplatePrefix, TemplateRepository.HandleContent );
Application.RegisterHandler( "/" + DocumentPhoto.CommandName, DocumentPhoto.Deliver );
Application.RegisterHandler( "/api", Waiver.Api.Server.Handler );
Application.Run( info => new Session( info ) );
