/*
 * Checks how results and exceptions become HTTP status codes. BaseController's OkOrError and
 * CreatedOrError take the status from a ResponseResult and treat any other value as success, and
 * CustomExceptionHandler turns exceptions thrown further down the pipeline into JSON error
 * responses.
 */
using System.Text;
using CalleTro.BuildingBlocks.Api.Controllers;
using CalleTro.BuildingBlocks.Api.Utils;
using CalleTro.BuildingBlocks.Contracts.Enums;
using CalleTro.BuildingBlocks.Contracts.Exceptions;
using CalleTro.BuildingBlocks.Contracts.Responses;
using Microsoft.AspNetCore.Http;

namespace CalleTro.Tests;

public class ResultMappingTests
{
    /// <summary>
    /// Rows are typed as object so results of different types and a plain value share one theory;
    /// HttpError and MapResponse carry their own code, which becomes the status as given.
    /// </summary>
    public static TheoryData<object, int> Results => new()
    {
        { ResponseResult.Ok(5), 200 },
        { ResponseResult.Fail<int>("failed"), 400 },
        { ResponseResult.NotFound<int>("missing"), 404 },
        { ResponseResult.ValidationError<int>("invalid"), 400 },
        { ResponseResult.HttpError<int>("device", 409), 409 },
        { ResponseResult.MapResponse(ErrorType.AuthorizationError, "denied", 401, 0), 401 },
        { "plain value", 200 },
    };

    [Theory]
    [MemberData(nameof(Results))]
    public void OkOrError_takes_the_status_from_the_result(object value, int status)
    {
        // "?? 200" counts a result whose StatusCode is left null as success.
        Assert.Equal(status, new BaseController().OkOrError(value).StatusCode ?? 200);
    }

    [Fact]
    public void CreatedOrError_is_201_on_success_and_the_error_status_otherwise()
    {
        var controller = new BaseController();
        // Success gives 201; a failed result keeps its own status, 404 here, instead.
        Assert.Equal(201, controller.CreatedOrError("Get", new { id = 1 }, ResponseResult.Ok(1)).StatusCode);
        Assert.Equal(404, controller.CreatedOrError("Get", new { id = 1 }, ResponseResult.NotFound<int>("missing")).StatusCode);
    }

    [Theory]
    [InlineData(false, 400, "\"code\"")]
    [InlineData(true, 400, "\"channel\":3")]
    public async Task A_business_exception_becomes_a_validation_error(bool withProps, int status, string expected)
    {
        // With props, the extra object's fields appear in the JSON body; without them the body
        // still contains the code.
        var context = await Run(_ => throw new BusinessException("code", "message", withProps ? new { channel = 3 } : null));

        Assert.Equal(status, context.Response.StatusCode);
        Assert.Contains(expected, Body(context));
    }

    [Fact]
    public async Task Any_other_exception_becomes_500_with_a_general_json_message()
    {
        var context = await Run(_ => throw new InvalidOperationException("boom"));

        Assert.Equal(500, context.Response.StatusCode);
        // The exception's own message is not passed on; the body is a fixed text.
        Assert.Equal("{\"message\":\"An unexpected error occurred.\"}", Body(context));
    }

    private static async Task<DefaultHttpContext> Run(RequestDelegate next)
    {
        // The response body is replaced by a MemoryStream so Body can read back what the handler
        // wrote.
        var context = new DefaultHttpContext { Response = { Body = new MemoryStream() } };
        // next is the throwing delegate; Logger.None discards the handler's logging.
        await new CustomExceptionHandler(next, Serilog.Core.Logger.None).InvokeAsync(context);
        return context;
    }

    /// <summary>
    /// ToArray copies the whole buffer regardless of stream position, so no rewind is needed.
    /// </summary>
    private static string Body(HttpContext context) => Encoding.UTF8.GetString(((MemoryStream)context.Response.Body).ToArray());
}
