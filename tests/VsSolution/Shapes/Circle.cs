using System;

namespace Shapes
{
    /// <summary>
    /// A circle given by its radius.
    /// </summary>
    public class Circle : IShape
    {
        private readonly double radius;

        public Circle(double radius)
        {
            this.radius = radius;
        }

        public double Radius
        {
            get { return this.radius; }
        }

        // The area of the circle.
        public double Area()
        {
            return Math.PI * this.radius * this.radius;
        }
    }

    public interface IShape
    {
        double Area();
    }

    public enum Unit
    {
        Metre,
        Inch = 2
    }
}
