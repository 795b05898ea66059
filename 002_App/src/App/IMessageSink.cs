/*
 * Declares a contract for accepting messages: bare objects, objects with a context, named values
 * with optional tags, names alone, or Message instances.
 */
namespace App
{
public interface IMessageSink
{
void Send(object message);
void Relay(object message);
void Send(object message, object context);
void Send(string name, object value);
void Send(string name, object value, long tag);
void Send(string name, long value);
void Send(string name);
void Relay(string name, object value);
void Send(Message message);
}
}
