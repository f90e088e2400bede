namespace GoogleARCore.Examples.CloudAnchor
{
    using UnityEngine;
    using UnityEngine.Networking;

    /// <summary>
    /// A UNet Message for sending a request for a CloudAnchorID given a room ID.
    /// </summary>
    public class AnchorIdFromRoomRequestMessage : MessageBase
    {
        /// <summary>
        /// The Room ID to request a Cloud Anchor ID for.
        /// </summary>
        public int RoomId;

        /// <summary>
        /// Serialize this UNet message.
        /// </summary>
        /// <param name="writer">The NetworkWriter to use.</param>
        public override void Serialize(NetworkWriter writer)
        {
            base.Serialize(writer);
            // Deserialize must read fields in the same order and type as they are written here.
            // RoomId goes as a 32-bit int.
            writer.Write(RoomId);
        }

        /// <summary>
        /// Deserialize this UNet message.
        /// </summary>
        /// <param name="reader">The NetworkReader to use.</param>
        public override void Deserialize(NetworkReader reader)
        {
            base.Deserialize(reader);
            RoomId = reader.ReadInt32();
        }
    }
}
