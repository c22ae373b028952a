/*
 * Builds the configuration screen objects: a View whose status part already has a model, the
 * Handlers that run its state machine, and the configuration that applies to a given client.
 */
using Brivavel.Most.Configuration.Model;
using Brivavel.Most.DarkFlat.Clients;
using Brivavel.Most.DarkFlat.Configurations.Handler;
using Brivavel.Most.DarkFlat.Configurations.Status;
using Brivavel.Most.DarkFlat.Modifications;
using Brivavel.Most.Engine.Model;

namespace Brivavel.Most.DarkFlat.Configurations;

using Client = Brivavel.Most.Engine.Model.Client;

public static class Factory
{
    public static View View()
    {
        var result = new View();
        Status.Factory.Build(result.Status);
        return result;
    }



    /// <summary>
    /// View is assigned before IsFirstStart in the initializer, so the processor's first Process
    /// call runs before the first-start flag is copied from Clients.Factory.IsFirstStart.
    /// </summary>
    public static Handlers Handler(View view) => new()
    {
        StateProcessor = new()
        {
            View = view,
            IsFirstStart = Clients.Factory.IsFirstStart,
        }
        
    };


    

    /// <summary>
    /// Выбирает актуальный конфиг
    /// </summary>
    /// <param name="client">Клиент для определения ревизии</param>
    /// <returns>Конфиг</returns>
    public static Configuration.Model.Configuration? Select(Client? client)
    {
        Configuration.Model.Configuration? result = null;
        if (client != null && Context.View.Configurations.Model != null)
        {
            result = Context.View.Configurations.Model.Actual(client.Realm);
        }

        return result;
    }
}
