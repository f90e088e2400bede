/*
 * Round-trips both cloud anchor messages through one NetworkWriter and one NetworkReader, reading
 * them back in write order; the non-ASCII anchor id checks string encoding. The assembly attribute
 * turns off parallel tests, because GameTest swaps Console.Out and resets statics that every test
 * shares.
 */
using GoogleARCore.Examples.CloudAnchor;
using UnityEngine.Networking;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class MessageTests
{
    [Fact]
    public void CloudAnchorMessagesReadBackWhatWasWritten()
    {
        var writer = new NetworkWriter();
        new AnchorIdFromRoomRequestMessage { RoomId = 4711 }.Serialize(writer);
        new AnchorIdFromRoomResponseMessage { Found = true, AnchorId = "anchor-ä1" }.Serialize(writer);

        var reader = new NetworkReader(writer.ToArray());
        var request = new AnchorIdFromRoomRequestMessage();
        request.Deserialize(reader);
        var response = new AnchorIdFromRoomResponseMessage();
        response.Deserialize(reader);

        Assert.Equal(4711, request.RoomId);
        Assert.True(response.Found);
        Assert.Equal("anchor-ä1", response.AnchorId);
    }
}
