/*
 * Reports an antenna port outside a to d under the key api_error_antenna_port_id_is_not_valid. The
 * int and string overloads build the same message, for example "Invalid Antenna port 7".
 */
using CalleTro.BuildingBlocks.Contracts.Exceptions;

namespace CalleTro.DeviceApiHub.Contracts.Models
{
    public class InvalidAntennaPortException : BusinessException
    {
        public InvalidAntennaPortException(int id) : base("api_error_antenna_port_id_is_not_valid", $"Invalid Antenna port {id}. Possible ones are [a,b,c,d]")
        {
        }

        public InvalidAntennaPortException(string id) : base("api_error_antenna_port_id_is_not_valid", $"Invalid Antenna port {id}. Possible ones are [a,b,c,d]")
        {
        }
    }
}
