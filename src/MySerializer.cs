using System;
using System.IO;
using ProtoBuf.Meta;

/// <summary>
/// Protocol-buffer serializer for the inbox message payloads.
/// </summary>
public class MySerializer
{
	public void Serialize(Stream destination, object value)
	{
		RuntimeTypeModel.Default.Serialize(destination, value);
	}

	public object Deserialize(Stream source, object value, Type type)
	{
		return RuntimeTypeModel.Default.Deserialize(source, value, type);
	}
}
