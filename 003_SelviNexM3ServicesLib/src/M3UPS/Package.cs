/*
 * Describes one package in a rate query, entirely as strings: declared value, length, width and
 * height, a dimension unit code, weight with its unit code and description, and a packaging type.
 * Nothing is parsed or checked, so numbers pass through exactly as text. Every field starts as an
 * empty string.
 */
namespace SelviNex.M3ServicesLib.M3UPS
{
    public class Package
    {
        private string _declaredValue = "";
        private string _dimensionUomCode = "";
        /// <summary>
        /// All three dimensions share the single DimensionUomCode. Nothing requires a unit to be
        /// set when a dimension is.
        /// </summary>
        private string _height = "";
        private string _length = "";
        private string _packagingType = "";
        /// <summary>
        /// Weight relies on WeightUomCode and WeightUomDesc. These are stored independently and
        /// nothing keeps them consistent.
        /// </summary>
        private string _weight = "";
        private string _weightUomCode = "";
        private string _weightUomDesc = "";
        private string _width = "";

        public Package()
        {
        }

        public string DeclaredValue
        {
            get { return _declaredValue; }
            set { _declaredValue = value; }
        }

        public string DimensionUomCode
        {
            get { return _dimensionUomCode; }
            set { _dimensionUomCode = value; }
        }

        public string Height
        {
            get { return _height; }
            set { _height = value; }
        }

        public string Length
        {
            get { return _length; }
            set { _length = value; }
        }

        public string PackagingType
        {
            get { return _packagingType; }
            set { _packagingType = value; }
        }

        public string Weight
        {
            get { return _weight; }
            set { _weight = value; }
        }

        public string WeightUomCode
        {
            get { return _weightUomCode; }
            set { _weightUomCode = value; }
        }

        public string WeightUomDesc
        {
            get { return _weightUomDesc; }
            set { _weightUomDesc = value; }
        }

        public string Width
        {
            get { return _width; }
            set { _width = value; }
        }
    }
}
