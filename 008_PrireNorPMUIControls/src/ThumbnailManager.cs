using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using PrireNor.PM.BusinessEntities;
using PrireNor.PM.BusinessEntities.Interfaces;

namespace PrireNor.PM.UI.Controls
{
    /// <summary>
    /// A diagram whose thumbnail is ready.
    /// </summary>
    public class BusinessProcessDiagramEventArgs : EventArgs
    {
        public BusinessProcessDiagramEventArgs(PrireNor.PM.BusinessEntities.BPMN20.Collaboration diagram)
        {
            this.Diagram = diagram;
        }

        public PrireNor.PM.BusinessEntities.BPMN20.Collaboration Diagram { get; private set; }
    }

    /// <summary>
    /// Makes the diagram browser's thumbnails: each queued diagram is rendered by the project manager
    /// and scaled to fit the thumbnail box, one per timer tick on the UI thread (the rendering uses
    /// the diagram controls), and DiagramImageLoaded is raised for it. Thumbnails are kept by
    /// diagram id until replaced.
    /// </summary>
    public class ThumbnailManager
    {
        /// <summary>
        /// Size of the browser's picture box, which centres the image.
        /// </summary>
        private static readonly Size ThumbnailSize = new Size(216, 140);

        private readonly Dictionary<Guid, Image> _thumbnails = new Dictionary<Guid, Image>();
        private readonly Queue<PrireNor.PM.BusinessEntities.BPMN20.Collaboration> _pending = new Queue<PrireNor.PM.BusinessEntities.BPMN20.Collaboration>();
        private readonly Timer _timer = new Timer();

        public ThumbnailManager()
        {
            _timer.Interval = 50;
            _timer.Tick += this.OnTick;
        }

        public IProjectManager ProjectManager { get; set; }

        public event EventHandler<BusinessProcessDiagramEventArgs> DiagramImageLoaded;

        /// <summary>
        /// Queues every diagram of the model.
        /// </summary>
        public void LoadProjectThumbnails(DiagramModel model)
        {
            this.StopThread();
            if (model == null)
            {
                return;
            }
            foreach (PrireNor.PM.BusinessEntities.BPMN20.Collaboration diagram in model.Diagrams)
            {
                _pending.Enqueue(diagram);
            }
            _timer.Start();
        }

        /// <summary>
        /// Queues one diagram again, after it changed.
        /// </summary>
        public void UpdateImage(PrireNor.PM.BusinessEntities.BPMN20.Collaboration diagram)
        {
            if (diagram == null)
            {
                return;
            }
            _pending.Enqueue(diagram);
            _timer.Start();
        }

        /// <summary>
        /// Drops what is still queued.
        /// </summary>
        public void StopThread()
        {
            _timer.Stop();
            _pending.Clear();
        }

        /// <summary>
        /// The diagram's last thumbnail, or null when none was made yet.
        /// </summary>
        public Image GetDiagramThumbnail(PrireNor.PM.BusinessEntities.BPMN20.Collaboration diagram)
        {
            Image image;
            return diagram != null && _thumbnails.TryGetValue(diagram.Id, out image) ? image : null;
        }

        private void OnTick(object sender, EventArgs e)
        {
            if (_pending.Count == 0)
            {
                _timer.Stop();
                return;
            }

            PrireNor.PM.BusinessEntities.BPMN20.Collaboration diagram = _pending.Dequeue();
            if (this.ProjectManager == null)
            {
                return;
            }

            Image full = this.ProjectManager.GetProcessImage(diagram.Id);
            if (full == null)
            {
                return;
            }
            _thumbnails[diagram.Id] = Scale(full);

            if (this.DiagramImageLoaded != null)
            {
                this.DiagramImageLoaded(this, new BusinessProcessDiagramEventArgs(diagram));
            }
        }

        /// <summary>
        /// The image scaled down, keeping its proportions, to fit the thumbnail box.
        /// </summary>
        private static Image Scale(Image full)
        {
            float factor = Math.Min(1f, Math.Min((float)ThumbnailSize.Width / full.Width, (float)ThumbnailSize.Height / full.Height));
            Bitmap thumbnail = new Bitmap(Math.Max(1, (int)(full.Width * factor)), Math.Max(1, (int)(full.Height * factor)));
            using (Graphics g = Graphics.FromImage(thumbnail))
            {
                g.InterpolationMode = InterpolationMode.HighQualityBicubic;
                g.DrawImage(full, 0, 0, thumbnail.Width, thumbnail.Height);
            }
            return thumbnail;
        }
    }
}
