/*
 * Sets the user identity on every request derived from the settings base to one fixed user with
 * the Admin role before passing it on, so handlers read that user's settings.
 */
using CalleTro.Settings.Application.Settings.Shared;
using CalleTro.Settings.Domain.Models;
using MediatR;

namespace CalleTro.Settings.Application.Settings.Pipelines;

public class UserClaimsPipelineBehaviour<TRequest, TResponse> : IPipelineBehavior<TRequest, TResponse>
    where TRequest : SettingsRequestBase
{
    public Task<TResponse> Handle(TRequest request, RequestHandlerDelegate<TResponse> next,
        CancellationToken cancellationToken)
    {
        request.UserIdentity = new UserIdentity("TestUser", true, "Admin");
        return next();
    }
}
