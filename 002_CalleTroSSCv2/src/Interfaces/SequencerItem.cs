/*
 * Settable data: a method name, request strings, and an optional subscription flag and timeout.
 */
namespace CalleTro.SSCv2.Interfaces;

public class SequencerItem
{
    public string MethodName { get; set; }
    public string[] Requests { get; set; }
    public bool? IsSubscribable { get; set; }
    public int? TimeOutSeconds { get; set; }
}
