// Stand-in for Unity's Camera (engine): not the real library.
using System;
using System.Collections.Generic;
using UnityEngine.Rendering;

namespace UnityEngine
{
    public class Camera : Behaviour
    {
        public float fieldOfView = 60;
        public int cullingMask = -1;
        public readonly List<CommandBuffer> commandBuffers = new List<CommandBuffer>();

        /// <summary>
        /// The event is ignored and the buffer is only kept in the list; Unity runs it at that
        /// point of rendering.
        /// </summary>
        public void AddCommandBuffer(CameraEvent evt, CommandBuffer buffer)
        {
            commandBuffers.Add(buffer);
        }

        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            Vector3 offset = position - transform.position;
            float depth = Vector3.Dot(offset, transform.forward);
            float scale = Screen.height * 0.5f / (depth * HalfHeight());
            return new Vector3(Screen.width * 0.5f + Vector3.Dot(offset, transform.right) * scale, Screen.height * 0.5f + Vector3.Dot(offset, transform.up) * scale, depth);
        }

        // The ray starts at the camera's position rather than on its near plane.
        public Ray ScreenPointToRay(Vector3 position)
        {
            float scale = HalfHeight() / (Screen.height * 0.5f);
            return new Ray(transform.position, transform.forward + transform.right * ((position.x - Screen.width * 0.5f) * scale) + transform.up * ((position.y - Screen.height * 0.5f) * scale));
        }

        private float HalfHeight()
        {
            return MathF.Tan(fieldOfView * MathF.PI / 360);
        }
    }
}
