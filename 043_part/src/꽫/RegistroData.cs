/*
 * Holds a nullable date and an integer code behind plain properties, with no table or column
 * mapping and no other logic; Data starts null and Codigo starts at 0.
 */
using System;

namespace 꽫
{

    public class RegistroData
    {

        private DateTime? data { get; set; }

        public DateTime? Data
        {
            get
            {
                return this.data;
            }
            set
            {
                this.data = value;
            }
        }

        private int codigo { get; set; }

        public int Codigo
        {
            get
            {
                return this.codigo;
            }
            set
            {
                this.codigo = value;
            }
        }


    }

}
