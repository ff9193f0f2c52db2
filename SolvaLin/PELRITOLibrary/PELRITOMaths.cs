/*
 * Converts degrees to radians; for example, 180 gives π and 90 gives π/2.
 */
using System;

namespace SolvaLin.PELRITOLibrary
{
    public static class PELRITOMaths
    {
        public static double asRads(double degrees) => degrees * Math.PI / 180;
    }
}
