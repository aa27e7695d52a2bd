/*
 * Holds a card's type, number and expiration as three plain strings, each with a public getter and
 * setter and no format or length check.
 */
using System;

namespace NorriTo.Model
{
    [Serializable]
    public class CreditCardInfo
    {
        private string cardType;
        private string cardNumber;
        /// <summary>
        /// Kept as a string, so no date parsing or expiry check happens here.
        /// </summary>
        private string cardExpiration;

        public CreditCardInfo()
        {
        }

        /// <summary>
        /// Copies the three strings as given; null stays null.
        /// </summary>
        public CreditCardInfo(string cardType, string cardNumber, string cardExpiration)
        {
            this.cardType = cardType;
            this.cardNumber = cardNumber;
            this.cardExpiration = cardExpiration;
        }

        public string CardType
        {
            get { return cardType; }
            set { cardType = value; }
        }
        public string CardNumber
        {
            get { return cardNumber; }
            set { cardNumber = value; }
        }
        public string CardExpiration
        {
            get { return cardExpiration; }
            set { cardExpiration = value; }
        }
    }
}
