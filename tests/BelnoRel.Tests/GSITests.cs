/*
 * Checks the Hoek–Brown mb, s and a computed from mi, GSI and disturbance D, and the mi and
 * modulus-ratio display lists, which are filtered by rock type and texture, sorted by rock name
 * and kept the same length.
 */
using System.Linq;
using BelnoRel.GSI;
using GSIOperations;
using Xunit;
using static GSIOperations.MiRockValueCollection;

namespace BelnoRel.Tests
{
    public class GSITests
    {
        [Fact]
        public void HoekBrownParametersFollowFromMiGsiAndDisturbance()
        {
            // With mi 32, GSI 60 and D 0, mb = 32·exp(−40/28) ≈ 7.6688, s = exp(−40/9) ≈ 0.011744
            // and a = 0.5 + (e^−4 − e^−20/3)/6 ≈ 0.5028.
            Assert.Equal(7.6688, BelnoRel.GSI.GSIOperations.computeMB(32, 60, 0), 4);
            Assert.Equal(0.011744, BelnoRel.GSI.GSIOperations.computeS(32, 60, 0), 6);
            Assert.Equal(0.5028, BelnoRel.GSI.GSIOperations.computeA(32, 60, 0), 4);
            // Disturbance lowers mb and s; a depends on GSI alone.
            Assert.True(BelnoRel.GSI.GSIOperations.computeMB(32, 60, 0.5) < 7.6688);
            Assert.True(BelnoRel.GSI.GSIOperations.computeS(32, 60, 0.5) < 0.011744);
            // At GSI 100 the two exponentials in a are equal, so a is exactly 0.5 for any D.
            Assert.Equal(0.5, BelnoRel.GSI.GSIOperations.computeA(32, 100, 0.7), 6);
        }

        [Fact]
        public void MiAndModulusRatioLookUpIsFilteredSortedAndAligned()
        {
            var mi = GetMiDisplayFiltered(eMiRockType.Igneous, eMiTexture.Fine).Cast<string>().ToArray();
            var rock = GetRockDisplayFiltered(eMiRockType.Igneous, eMiTexture.Fine).Cast<string>().ToArray();

            Assert.Equal(new[] { "Basalt", "Dacite", "Diabase", "Tuff" }, mi.Select(s => s.Split(' ')[0]).ToArray());
            Assert.Equal("Basalt                25  ±5  ", mi[0]);
            Assert.Equal("Basalt                350 ±100", rock[0]);
            Assert.Equal(mi.Length, rock.Length);

            // A missing filter matches everything.
            Assert.Equal(miValueLibrary.Count, GetMiDisplayFiltered().Length);
            Assert.Equal(miValueLibrary.Count(t => t.texture == eMiTexture.VeryFine), GetRockDisplayFiltered(texture: eMiTexture.VeryFine).Length);
        }
    }
}
