/*
 * Adds a "module" route value to each MVC action, set to the route prefix of the first module
 * whose assembly list contains the action's controller assembly. Actions from assemblies outside
 * every module are left untouched.
 */
using System.Collections.Generic;
using System.Linq;
using Microsoft.AspNetCore.Mvc.ApplicationModels;

namespace CalleTro.BuildingBlocks.Api.ModuleIntegration;

public class ModuleRoutingConvention : IActionModelConvention
{
    private readonly IEnumerable<Module> _modules;

    public ModuleRoutingConvention(IEnumerable<Module> modules)
    {
        _modules = modules;
    }

    public void Apply(ActionModel action)
    {
        var module = _modules.FirstOrDefault(m => m.Assembly.Exists(x => x == action.Controller.ControllerType.Assembly));
        if (module == null)
            return;

        action.RouteValues.Add("module", module.RoutePrefix);
    }
}
