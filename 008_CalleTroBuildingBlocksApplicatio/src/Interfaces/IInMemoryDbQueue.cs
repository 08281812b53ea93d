/*
 * Defines a channel-backed queue and the message carried on it, which pairs a DbOperationType with
 * the data it applies to.
 */
using System.Threading.Channels;
using CalleTro.BuildingBlocks.Contracts.Enums;

namespace CalleTro.BuildingBlocks.Application.Interfaces;

public interface IInMemoryDbQueue<T>
{
    ChannelReader<T> Reader { get; }

    ChannelWriter<T> Writer { get; }
}

public class DbMessage<T> where T : class
{
    public DbMessage(DbOperationType operationType, T data)
    {
        OperationType = operationType;
        Data = data;
    }

    public DbOperationType OperationType { get; set; }

    public T Data { get; set; }
}
