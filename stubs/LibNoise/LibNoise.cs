// Replacement for LibNoise (own code): seeded 3-D gradient noise, Voronoi cells and Billow, each about -1..1.
using System;

namespace LibNoise
{
    public enum QualityMode { Low, Medium, High }

    public abstract class ModuleBase
    {
        public abstract double GetValue(double x, double y, double z);

        protected static int Hash(int x, int y, int z, int seed)
        {
            unchecked
            {
                int h = x * 1619 + y * 31337 + z * 6971 + seed * 1013;
                h = (h >> 13) ^ h;
                return h * (h * h * 60493 + 19990303) + 1376312589;
            }
        }

        protected static double CellValue(int x, int y, int z, int seed) => 1 - (Hash(x, y, z, seed) & 0x7fffffff) / 1073741824.0;

        static double Curve(double t, QualityMode q) =>
            q == QualityMode.Low ? t : q == QualityMode.Medium ? t * t * (3 - 2 * t) : t * t * t * (t * (t * 6 - 15) + 10);

        static double Gradient(int ix, int iy, int iz, double fx, double fy, double fz, int seed)
        {
            int h = Hash(ix, iy, iz, seed);
            // Gradients come from the hash rather than from LibNoise's fixed gradient table, so
            // the same seed gives different values than LibNoise.
            double gx = ((h >> 2) & 255) / 127.5 - 1, gy = ((h >> 10) & 255) / 127.5 - 1, gz = ((h >> 18) & 255) / 127.5 - 1;
            double len = Math.Sqrt(gx * gx + gy * gy + gz * gz) + 1e-9;
            return (gx * (fx - ix) + gy * (fy - iy) + gz * (fz - iz)) / len;
        }

        protected static double GradientNoise(double x, double y, double z, int seed, QualityMode q)
        {
            int x0 = (int)Math.Floor(x), y0 = (int)Math.Floor(y), z0 = (int)Math.Floor(z);
            double sx = Curve(x - x0, q), sy = Curve(y - y0, q), sz = Curve(z - z0, q);
            double Lerp(double a, double b, double t) => a + (b - a) * t;
            double Corner(int dx, int dy, int dz) => Gradient(x0 + dx, y0 + dy, z0 + dz, x, y, z, seed);
            double Plane(int dz) => Lerp(Lerp(Corner(0, 0, dz), Corner(1, 0, dz), sx), Lerp(Corner(0, 1, dz), Corner(1, 1, dz), sx), sy);
            return Math.Clamp(Lerp(Plane(0), Plane(1), sz) * 2, -1, 1);
        }
    }
}

namespace LibNoise.Generator
{
    public class Voronoi : ModuleBase
    {
        readonly double frequency, displacement;
        readonly int seed;
        readonly bool distance;

        public Voronoi(double frequency, double displacement, int seed, bool distance)
        {
            this.frequency = frequency;
            this.displacement = displacement;
            this.seed = seed;
            this.distance = distance;
        }

        public override double GetValue(double x, double y, double z)
        {
            x *= frequency; y *= frequency; z *= frequency;
            int cx = (int)Math.Floor(x), cy = (int)Math.Floor(y), cz = (int)Math.Floor(z);
            double best = double.MaxValue;
            (int x, int y, int z) cell = default;
            for (int k = cz - 1; k <= cz + 1; k++)
                for (int j = cy - 1; j <= cy + 1; j++)
                    for (int i = cx - 1; i <= cx + 1; i++)
                    {
                        double px = i + (Hash(i, j, k, seed) & 1023) / 1024.0 - x;
                        double py = j + (Hash(i, j, k, seed + 1) & 1023) / 1024.0 - y;
                        double pz = k + (Hash(i, j, k, seed + 2) & 1023) / 1024.0 - z;
                        double d = px * px + py * py + pz * pz;
                        if (d < best) { best = d; cell = (i, j, k); }
                    }
            double value = distance ? Math.Sqrt(best) * Math.Sqrt(3) - 1 : 0;
            return value + displacement * CellValue(cell.x, cell.y, cell.z, seed);
        }
    }

    public class Billow : ModuleBase
    {
        readonly double frequency, lacunarity, persistence;
        readonly int octaves, seed;
        readonly QualityMode quality;

        public Billow(double frequency, double lacunarity, double persistence, int octaves, int seed, QualityMode quality)
        {
            this.frequency = frequency;
            this.lacunarity = lacunarity;
            this.persistence = persistence;
            this.octaves = octaves;
            this.seed = seed;
            this.quality = quality;
        }

        public override double GetValue(double x, double y, double z)
        {
            double value = 0, amplitude = 1, f = frequency;
            for (int o = 0; o < octaves; o++, amplitude *= persistence, f *= lacunarity)
                value += (2 * Math.Abs(GradientNoise(x * f, y * f, z * f, seed + o, quality)) - 1) * amplitude;
            return value + 0.5;
        }
    }
}
