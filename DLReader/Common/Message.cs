/*
 * Holds one text in six languages, with one string property per language code, filled either by
 * the six-argument constructor in that same order or by setting properties after the empty
 * constructor.
 */
using System;

namespace DLReader.Common
{
    //Clase que contiene el mensaje en los distintos idiomas
    public class Message
    {
        public String en { get; set; }
        public String es { get; set; }
        public String fr { get; set; }
        public String ca { get; set; }
        public String gl { get; set; }
        public String eu { get; set; }

        public Message(String En, String Es, String Fr, String Ca, String Gl, String Eu)
        {
            this.en = En;
            this.es = Es;
            this.fr = Fr;
            this.ca = Ca;
            this.gl = Gl;
            this.eu = Eu;
        }

        public Message()
        {

        }

    }
}
