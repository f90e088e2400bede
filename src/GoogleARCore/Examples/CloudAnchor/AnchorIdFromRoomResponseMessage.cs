namespace GoogleARCore.Examples.CloudAnchor
{
    using UnityEngine;
    using UnityEngine.Networking;

    /// <summary>
    /// A UNet Message for answering a request for a room's Cloud Anchor ID.
    /// </summary>
    public class AnchorIdFromRoomResponseMessage : MessageBase
    {
        /// <summary>
        /// Whether or not a Cloud Anchor ID was found.
        /// </summary>
        public bool Found;

        /// <summary>
        /// The CloudAnchorId for the Room, if 'Found' is true.
        /// </summary>
        public string AnchorId;

        /// <summary>
        /// Serialize this UNet message.
        /// </summary>
        /// <param name="writer">The NetworkWriter to use.</param>
        public override void Serialize(NetworkWriter writer)
        {
            base.Serialize(writer);
            // Found is written before AnchorId. Deserialize reads them in this exact order, so the
            // two must change together.
            writer.Write(Found);
            writer.Write(AnchorId);
        }

        /// <summary>
        /// Deserialize this UNet message.
        /// </summary>
        /// <param name="reader">The NetworkReader to use.</param>
        public override void Deserialize(NetworkReader reader)
        {
            base.Deserialize(reader);
            // Read order mirrors Serialize. Check Found before using AnchorId.
            Found = reader.ReadBoolean();
            AnchorId = reader.ReadString();
        }
    }
}
