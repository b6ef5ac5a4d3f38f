/*
 * Holds the identity and labels of an analysis cube; IdCube is nullable, so a cube description may
 * carry no id at all.
 */
using System;

namespace PrireNor.UI.Analysis.DataAnalyzer.VO
{
    public class CubeInformation
    {
        private Nullable<int> idCube;
        private string cubeName;
        private string cubeDescription;

        public string CubeDescription
        {
            get { return cubeDescription; }
            set { cubeDescription = value; }
        }

        public Nullable<int> IdCube
        {
            get { return idCube; }
            set { idCube = value; }
        }        
        
        public string CubeName
        {
            get { return cubeName; }
            set { cubeName = value; }
        }
    }
}
