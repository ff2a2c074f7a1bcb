/*
 * Lets a Country be mapped to a CountryEto, with AutoMapper matching members by name.
 */
using AutoMapper;

namespace Prirorio.Countries;

public class PrirorioCountryDomainAutoMapperProfile : Profile
{
    public PrirorioCountryDomainAutoMapperProfile()
    {
        CreateMap<Country, CountryEto>();
    }
}
