/*
 * One page of Items plus three paging counters; Items starts as an empty list, not null.
 */
namespace CalleTro.BuildingBlocks.Contracts.Responses;

public class PagedResult<T>
{
    public int Current { get; set; }

    public int Size { get; set; }

    public int Total { get; set; }

    public List<T> Items { get; set; } = [];
}
