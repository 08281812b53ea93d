/*
 * Exposes both ends of one unbounded channel, so writes never wait for room and items queue in
 * memory until read.
 */
using System.Threading.Channels;
using CalleTro.BuildingBlocks.Application.Interfaces;

namespace CalleTro.BuildingBlocks.Application.DataProviders;

public sealed class InMemoryDbQueue<T> : IInMemoryDbQueue<T> where T : class
{
    private readonly Channel<T> _channel = Channel.CreateUnbounded<T>();

    public ChannelReader<T> Reader => _channel.Reader;

    public ChannelWriter<T> Writer => _channel.Writer;
}
