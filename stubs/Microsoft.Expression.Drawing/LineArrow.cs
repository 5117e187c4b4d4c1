// Stand-in for the Blend SDK's Microsoft.Expression.Drawing assembly (not served by any
// registry): LineArrow only, a shape drawing a line with an arrow head from its left edge to its
// right edge, sized by Width and Height and drawn with Stroke.
using System.Windows;
using System.Windows.Media;
using System.Windows.Shapes;

namespace Microsoft.Expression.Controls
{
    public class LineArrow : Shape
    {
        protected override Geometry DefiningGeometry
        {
            get
            {
                double w = double.IsNaN(Width) ? ActualWidth : Width;
                double h = double.IsNaN(Height) ? ActualHeight : Height;
                StreamGeometry geometry = new StreamGeometry();
                using (StreamGeometryContext context = geometry.Open())
                {
                    context.BeginFigure(new Point(0, h / 2), false, false);
                    context.LineTo(new Point(w, h / 2), true, false);
                    context.BeginFigure(new Point(w / 2, 0), false, false);
                    context.LineTo(new Point(w, h / 2), true, false);
                    context.LineTo(new Point(w / 2, h), true, false);
                }
                geometry.Freeze();
                return geometry;
            }
        }
    }
}
