/*
 * One received message: code, string body, server-origin flag and timestamp.
 */
using UnityEngine;

namespace Bricks
{
    public class ReceiveMessageBean
    {
        public int code;
        public string body;
        public bool fromserver;
        public long timestamp;
    }
}
