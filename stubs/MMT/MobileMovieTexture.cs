// Stand-in for MMT (Mobile Movie Texture): no video decoding; a played movie ends at the next frame and onFinished fires.
using UnityEngine;

namespace MMT
{
    public class MobileMovieTexture : MonoBehaviour
    {
        public delegate void OnFinished(MobileMovieTexture sender);

        public event OnFinished onFinished;

        private bool isPlaying;

        public string Path;
        public bool AbsolutePath;

        public void Play() { isPlaying = true; }

        private void Update()
        {
            if (!isPlaying) return;
            isPlaying = false;
            if (onFinished != null) onFinished(this);
        }
    }
}
