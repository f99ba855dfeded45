-- SELRAVEX for PostgreSQL: the payment requests, their sequence and the price of parking.
CREATE SCHEMA SELRAVEX;

CREATE SEQUENCE SELRAVEX.SWISH_SEQ;

CREATE TABLE SELRAVEX.SWISH (
    id BIGINT PRIMARY KEY,
    RegNr VARCHAR(20),
    StartDatum VARCHAR(10),
    StartTid VARCHAR(5),
    SlutDatum VARCHAR(10),
    SlutTid VARCHAR(5),
    TaxaTyp VARCHAR(20),
    PrisParkering NUMERIC,
    PaymentRequestId VARCHAR(100),
    PayeePaymentReference VARCHAR(100),
    PayerAlias VARCHAR(20),
    PaymentMessage VARCHAR(100),
    PaymentReference VARCHAR(100),
    PaymentStatus VARCHAR(50),
    DateCreated VARCHAR(50),
    DatePaid VARCHAR(50),
    ErrorCode VARCHAR(50),
    ErrorMessage VARCHAR(500),
    AdditionalInformation VARCHAR(500)
);

-- hourly rate of each tariff type
CREATE TABLE SELRAVEX.TAXA (
    TaxaTyp VARCHAR(20) PRIMARY KEY,
    PrisPerTimme NUMERIC NOT NULL
);
INSERT INTO SELRAVEX.TAXA (TaxaTyp, PrisPerTimme) VALUES ('A', 20), ('B', 10);

-- price of parking from start to end (dates YYYY-MM-DD, times HH24:MI) under a tariff type
CREATE FUNCTION SELRAVEX.f_swish_berakna_pris_parkering(pStartDatum VARCHAR, pStartTid VARCHAR,
    pSlutDatum VARCHAR, pSlutTid VARCHAR, pTaxaTyp VARCHAR) RETURNS NUMERIC AS $$
DECLARE
    vPris NUMERIC;
BEGIN
    SELECT PrisPerTimme INTO vPris FROM SELRAVEX.TAXA WHERE TaxaTyp = pTaxaTyp;
    IF vPris IS NULL THEN
        RAISE EXCEPTION 'TaxaTyp % has no price', pTaxaTyp;
    END IF;
    RETURN vPris * EXTRACT(EPOCH FROM to_timestamp(pSlutDatum || ' ' || pSlutTid, 'YYYY-MM-DD HH24:MI')
        - to_timestamp(pStartDatum || ' ' || pStartTid, 'YYYY-MM-DD HH24:MI')) / 3600;
END;
$$ LANGUAGE plpgsql;
