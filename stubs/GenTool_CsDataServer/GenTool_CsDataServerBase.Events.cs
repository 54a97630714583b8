// Stand-in for Vector's model data server, which can't be had here: its messages.
namespace GenTool_CsDataServerBase.Events
{
  /// <summary>
  /// Receives a message; the sender is what the message is about.
  /// </summary>
  public delegate void MessageReceiver(object sender, IMessage msg);

  /// <summary>
  /// A message of the data server.
  /// </summary>
  public interface IMessage
  {
    /// <summary>
    /// The message text.
    /// </summary>
    string Message { get; }
  }
}
