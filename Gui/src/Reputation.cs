/*
 * Holds one host's reputation score, when it was obtained, and whois or geolocation details, plus
 * a Show flag. Text getters return "-" for null or empty values, so a display never shows a blank
 * field. The score maps to a category that ReputationTable checks before passing it to the driver.
 */
namespace Gui {
    using System;
    using System.Xml.Schema;
    using TtcCommon;

    public class Reputation {
        public Reputation() { }
        /// <summary>
        /// Stamps the current time; ReputationTable measures a cached entry's age from this stamp.
        /// </summary>
        public Reputation(int reputationValue) {
            Value = reputationValue;
            TimeStamp = DateTime.Now;
        }

        /// <summary>
        /// Ranges: below 0 is Low, 0 to 39 Medium, 40 to 60 Unknown, 61 and up High. For example,
        /// -1 gives Low, 25 Medium, 50 Unknown and 75 High.
        /// </summary>
        public ReputationCategory Category {
            get {
                if (Value < 0)
                    return ReputationCategory.Low; // This is reputation default

                if (Value < 40)
                    return ReputationCategory.Medium;

                if (Value > 60)
                    return ReputationCategory.High;

                return ReputationCategory.Unknown;
            }
        }

        public int Value { get; set; }
        public DateTime TimeStamp { get; set; }

        private string _org;
        public string Organization {
            get { return string.IsNullOrEmpty(_org) ? "-" : _org; }
            set { _org = value; }
        }

        private string _country;
        public string Country {
            get { return string.IsNullOrEmpty(_country) ? "-" : _country; }
            set { _country = value; }
        }

        private string _city;
        public string City {
            get { return string.IsNullOrEmpty(_city) ? "-" : _city; }
            set { _city = value; }
        }

        private string _stateProv;
        public string StateProvince {
            get { return string.IsNullOrEmpty(_stateProv) ? "-" : _stateProv; }
            set { _stateProv = value; }
        }

        private string _contact;
        public string Contact {
            get { return string.IsNullOrEmpty(_contact) ? "-" : _contact; }
            set { _contact = value; }
        }

        private string _email;
        public string Email {
            get { return string.IsNullOrEmpty(_email) ? "-" : _email; }
            set { _email = value; }
        }

        private string _telephone;
        public string Telephone {
            get { return string.IsNullOrEmpty(_telephone) ? "-" : _telephone; }
            set { _telephone = value; }
        }

        private string _street1;
        public string Street1 {
            get { return string.IsNullOrEmpty(_street1) ? "-" : _street1; }
            set { _street1 = value; }
        }

        /// <summary>
        /// Kept across refreshes, because the worker copies it from the previous entry stored under
        /// the same key.
        /// </summary>
        public bool Show { get; set; }
    }
}
