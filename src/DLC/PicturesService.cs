/*
 * Records the position of the last closed image. When that position is above zero, a background
 * thread stores it in GameState, resolves the matching available picture of the active set,
 * records it as Content.LastUsed and saves the content.
 */
using System.Threading;

namespace DLC
{
    public static class PicturesService
    {
        private static int _lastClosedImagePosition = -1;

        public static int LastClosedImagePosition
        {
            set { _lastClosedImagePosition = value; }
        }

        public static void OpenClosedPictures()
        {
            // A position of 0 is treated like the unset value -1, so nothing is started for it.
            if (_lastClosedImagePosition > 0)
            {
                Thread lastClosedThread = new Thread(UpdateLastClosedPicture);
                lastClosedThread.Start();
            }
        }

        static void UpdateLastClosedPicture()
        {
            GameState.SetIndex(_lastClosedImagePosition);
            Picture picture = Content.GetActivePictureSet().GetAvailablePicture(GameState.GetIndex());
            Content.LastUsed = picture;
            ContentLoader.Save();
        }
    }
}
