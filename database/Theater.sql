-- The Theater database shared by both sites: performances with their pictures, their dates, and the seat zones.
CREATE TABLE Performance (PerformanceId int PRIMARY KEY, PerformanceName nvarchar(50), BasePrice decimal, Image image);
CREATE TABLE PerformDate (PerformanceId int REFERENCES Performance, PerformDate datetime);
CREATE TABLE Zone (ZoneId int PRIMARY KEY, ZoneName nvarchar(50), ZonePrice decimal);

-- The picture is a blank placeholder JPEG; The Nutcracker has none.
INSERT INTO Performance VALUES (1, 'Hamlet', 50, X'FFD8FFDB00430001010101010101010101010101010101010101010101010101010101010101010101010101010101010101010101010101010101010101010101010101010101FFC0000B080008000801011100FFC40014000100000000000000000000000000000000FFC40014100100000000000000000000000000000000FFDA000801010000003F003FFFD9');
INSERT INTO Performance SELECT 2, 'Cats', 45, Image FROM Performance WHERE PerformanceId = 1;
INSERT INTO Performance SELECT 3, 'Swan Lake', 60, Image FROM Performance WHERE PerformanceId = 1;
INSERT INTO Performance VALUES (4, 'The Nutcracker', 55, NULL);

INSERT INTO PerformDate VALUES (1, '2027-01-15 19:30:00'), (1, '2027-03-05 19:30:00'),
    (2, '2027-02-12 20:00:00'), (2, '2027-02-19 20:00:00'),
    (3, '2027-04-09 19:00:00'), (3, '2027-05-14 19:00:00'),
    (4, '2026-12-20 18:00:00'), (4, '2026-12-27 18:00:00');

INSERT INTO Zone VALUES (1, 'Suite', 40), (2, 'Prem&Orch', 25), (3, 'Circle', 10), (4, 'Balc&Gallery', 0);
