/*
 * Handles AcceptCertificateRemovalCommand by deleting the certificate stored for the request's IP.
 */
using CalleTro.BuildingBlocks.Application.Wrappers;
using CalleTro.BuildingBlocks.Contracts.Responses;
using CalleTro.DeviceApiHub.Application.Interfaces;

namespace CalleTro.DeviceApiHub.Application.Devices.Commands;

public class AcceptCertificateRemovalCommandHandler : IHandlerWrapper<AcceptCertificateRemovalCommand, bool>
{
    private readonly ICertificateRepository _repository;
    
    public AcceptCertificateRemovalCommandHandler(ICertificateRepository repository)
    {
        _repository = repository;
    }
    
    public async Task<ResponseResult<bool>> Handle(AcceptCertificateRemovalCommand request,
        CancellationToken cancellationToken)
    {
        var result = await _repository.DeleteCertificateByIp(request.Ip);
        // The repository's bool is wrapped in Ok either way, so a false result still reaches the
        // caller as a successful response.
        return ResponseResult.Ok(result);
    }
}
