/*
 * Event data holding an image name that is set at construction and read-only through ImageName.
 */
using System;

namespace Obnolin
{
    public class ImageNameChangedEventArgs : EventArgs
    {
        private string imageName;

        public ImageNameChangedEventArgs(string name)
        {
            this.imageName = name;
        }

        public string ImageName
        {
            get
            {
                return this.imageName;
            }
        }
    }
}
